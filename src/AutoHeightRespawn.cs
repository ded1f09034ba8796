/*
 * On component reset, snaps the object to ground found within 5 units below, lifted 0.3 units
 * above the hit point.
 */
using UnityEngine;

public class AutoHeightRespawn : MonoBehaviour {

	// Use this for initialization
	void Reset () {
		RaycastHit hit;
		if(Physics.Raycast(transform.position,-Vector3.up,out hit,5.0f)){
			this.transform.position = hit.point + Vector3.up * 0.3f;
		}
	}
}
