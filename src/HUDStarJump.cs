/*
 * AddStar starts the first child's and this object's default animations, each only if it is not
 * already playing.
 */
using UnityEngine;

public class HUDStarJump : MonoBehaviour {

	public void AddStar(int stars) {
		if (!transform.GetChild(0).animation.isPlaying)
	    	transform.GetChild(0).animation.Play();
		if (!animation.isPlaying)
	  		animation.Play ();
	}
}
