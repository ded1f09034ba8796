/*
 * Each LateUpdate moves the object to where the ray through the top-center of the ActualCamera's
 * view meets a horizontal plane.
 */
using UnityEngine;

public class WaterPlacer : MonoBehaviour {
	
	private Vector3 pos;
	private Camera m_Camera;
	
	private void LateUpdate () {
		if (m_Camera == null) {
			// The negated starting local position, taken through the parent, fixes the plane's
			// height.
			pos = -transform.localPosition;
			GameObject obj = GameObject.FindGameObjectWithTag ("ActualCamera");
			if (obj != null && obj.camera != null)
				m_Camera = obj.camera;
			else
				return;
		}
		Ray ray =  m_Camera.ViewportPointToRay(new Vector3(0.5f, 1.0f, 1.0f));
		float planeY = transform.parent.TransformPoint(pos).y;
		float direction_y = ray.direction.y;
		float d = planeY - Vector3.Dot (ray.origin, new Vector3(0,1,0));

		// Ray-plane intersection: with an origin at y 10, a plane at y 0 and direction y -0.5, the
		// distance is -10 / -0.5 = 20.
		Vector3 hitPoint = ray.origin + ray.direction * (d / direction_y);

		transform.position = hitPoint;
	}
}
