/*
 * SetLifeCounter writes the given lives count as text into this object's TextMesh.
 */
using UnityEngine;

public class HUDLifeCounter : MonoBehaviour {
	
	private void SetLifeCounter(int lives) {
		TextMesh tm = GetComponent (typeof(TextMesh)) as TextMesh;
		tm.text = "" + lives;
	}
}
