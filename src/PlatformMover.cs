/*
 * Oscillates the object along direction, expressed in its own axes, about where it started.
 */
using UnityEngine;

public class PlatformMover : MonoBehaviour {
	public float offset;
	public float frequency;
	public Vector3 direction;

	private float pos;
	private Vector3 origPos;
	private float timeScale;

	private void Start () {
		origPos = transform.localPosition;
		// frequency is the period in seconds: with 4, timeScale is π/2 per second; offset shifts
		// the starting phase by that many seconds.
		timeScale = 2.0f * Mathf.PI / frequency;
		pos = offset * timeScale;
	}
  
    public void FixedUpdate() {
    	pos += Time.deltaTime * timeScale;

    	Vector3 dirFacePos = transform.TransformDirection(direction * Mathf.Sin(pos));
   		// Resets to the start, then adds the world-space displacement, so offsets never accumulate
   		// between steps.
   		transform.localPosition = origPos;
  		transform.position += dirFacePos;
	} 
	
  	public void DoActivateTrigger() {
  		if (!enabled) {
 			enabled = true;
 		} else {
  			// Each further trigger shortens the period by a quarter, for example 4 s becomes 3 s.
  			frequency *= 0.75f;
  			timeScale = 2.0f * Mathf.PI / frequency;
 		}
 	}
}
