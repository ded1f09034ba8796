/*
 * On Awake, writes the title from MapInfo.GetTitle into this object's TextMesh.
 */
using UnityEngine;

public class HUDLevelName : MonoBehaviour {

	private void Awake () {
		(GetComponent (typeof(TextMesh)) as TextMesh).text = MapInfo.GetTitle();
	}
}
