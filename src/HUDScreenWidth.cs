/*
 * On Awake, stretches the local x position from a 4:3 layout to the current aspect ratio.
 */
using UnityEngine;

public class HUDScreenWidth : MonoBehaviour {

	public Camera m_Camera;

	private void Awake() {
		Vector3 pos = transform.localPosition;
		
		Camera cam;
		if (m_Camera != null) {
			cam = m_Camera;
		} else {
			// Without an assigned camera, uses the camera on the grandparent.
			cam = transform.parent.parent.camera;
		}
				
		float aspect =  cam.GetScreenWidth() / cam.GetScreenHeight();
		// Example: x = 2 on a 1.78 aspect becomes 2 / 1.33 * 1.78 ≈ 2.68.
		pos.x = pos.x / 1.33f * aspect;
		transform.localPosition = pos;
	}
}
