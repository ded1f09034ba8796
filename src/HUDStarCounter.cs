/*
 * SetStars writes the given star count as text into this object's TextMesh.
 */
using UnityEngine;

public class HUDStarCounter : MonoBehaviour {
	
	private void SetStars(int stars) {
		TextMesh tm = GetComponent (typeof(TextMesh)) as TextMesh;
		tm.text = "" + stars;
	}
}
