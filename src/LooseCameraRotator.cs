/*
 * Computes a camera rotation that turns toward a target horizontally but tilts only enough to keep
 * it inside a vertical screen band. UpdateRotation leaves the transform at the yaw toward the
 * target combined with the current pitch. CalculateTiltAngle then finds the extra pitch that moves
 * the target's viewport y into the soft band, damped per frame. If reaching the hard band needs a
 * larger tilt, that tilt is applied undamped.
 */
using UnityEngine;

class LooseCameraRotator : MonoBehaviour 
{
	public float m_HardMinLimit, m_Damping = 1, m_HardMaxLimit = 1;
	public Quaternion UpdateRotation(Vector3 targetPosition, float minScreenCenter, float maxScreenCenter)
	{
		Transform cachedTransform = transform;
		
		Vector3 euler = EulerHelper.XYAngleFromDirection (
			cachedTransform.TransformDirection (
				Vector3.forward));
		Vector3 newEuler = EulerHelper.XYAngleFromDirection (targetPosition - cachedTransform.position);
		Quaternion q = Quaternion.AxisAngle (Vector3.up, newEuler.x * Mathf.Deg2Rad);
		q *= Quaternion.AxisAngle (Vector3.right, euler.y * Mathf.Deg2Rad);
		
		cachedTransform.rotation = q;
		
		float angle = CalculateTiltAngle (minScreenCenter, maxScreenCenter, targetPosition, q);
		angle *= Mathf.Min (m_Damping * Time.deltaTime, 1);
		
		float hardAngle = CalculateTiltAngle (m_HardMinLimit, m_HardMaxLimit, targetPosition, q);
		if (Mathf.Abs (hardAngle) > Mathf.Abs (angle))
			return q * Quaternion.AxisAngle (Vector3.right, hardAngle);
		return q * Quaternion.AxisAngle (Vector3.right, angle);
	}
	
	float CalculateTiltAngle(float min, float max, Vector3 targetPosition, Quaternion currentRotation)
	{
		Camera currentCamera = camera;
		Transform cachedTransform = transform;
		
		Quaternion cameraOldRotation = cachedTransform.rotation;
		cachedTransform.rotation = currentRotation; 
		// Inside the band no tilt is needed. Otherwise the nearer edge becomes the goal.
		Vector3 center = currentCamera.WorldToViewportPoint (targetPosition);
		float angle = 0;
		if (center.y >= min && center.y <= max)
		{
			cachedTransform.rotation = cameraOldRotation;
			return 0;
		}
		
		float minimax = center.y < min ? min : max;
		
		// Iterative search: each step adds the remaining viewport error directly as an angle in
		// radians. It stops within 0.001 or after 10 steps, then restores the original rotation.
		for (int i=0;Mathf.Abs(center.y - minimax) > 0.001f && i < 10;i++)
		{
			angle += minimax - center.y;
			cachedTransform.rotation = currentRotation * Quaternion.AxisAngle (Vector3.right, angle);
			center = currentCamera.WorldToViewportPoint (targetPosition);
		}
		
		cachedTransform.rotation = cameraOldRotation;
		return angle;
	}
}
