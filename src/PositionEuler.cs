/*
 * Tracks a chase-camera position as a yaw angle, a height and a horizontal distance around a
 * target, smoothed each frame. SetCurrentPosition seeds these from an existing camera position.
 * UpdatePosition then eases the distance, turns the yaw toward the target direction at a capped
 * angular speed, damps the height toward a point behind the target, and rebuilds the world
 * position from the three.
 */
using UnityEngine;

class PositionEuler : MonoBehaviour 
{

	float m_Rotation, m_Height, m_CurrentCameraDistance, m_HeightDamping;

	public float kAngularDamping = 10F;
	public float kMaxAngularSpeed = 500F;
	public float kHeightDamping = 4;
	public float kHeightDampingInAir = 1;

	public float kMaxHeightDistance = 2;
	float kDistanceDamping = 2;
	
	void Awake ()
	{
		m_HeightDamping = kHeightDamping;
	}
	public void SetCurrentPosition(Vector3 curPos, Vector3 lastPos, Vector3 targetPos)
	{
		Vector3 vec  = targetPos - curPos;
		vec.y = 0;
		m_Height = curPos.y;
		m_CurrentCameraDistance = vec.magnitude;
		// When the camera is within 0.01 horizontally of the target, the direction is undefined,
		// so yaw starts at 0.
		if (m_CurrentCameraDistance > 0.01f)
		{
			m_Rotation = EulerHelper.XAngleFromDirection (Vector3.Normalize (vec));
		}
		else
		{
			m_Rotation = 0;
		}
	}
	
	public Vector3 UpdatePosition(Vector3 targetPosition, Vector3 targetDirection, float cameraDistance, bool hasContact)
	{
		float dT = Time.deltaTime;
		m_CurrentCameraDistance = Mathf.Lerp (m_CurrentCameraDistance, cameraDistance, dT * kDistanceDamping);
		
		RotateSmoothly (targetDirection);
		SmoothHeight (targetPosition, targetDirection, cameraDistance, hasContact);
		return UpdatePlacement (targetPosition);
	}
	
	void RotateSmoothly (Vector3 targetDirection)
	{
		float desiredRotation = EulerHelper.XAngleFromDirection (targetDirection);
		
		// Do not rotate with some degenerate angles
		if (Mathf.Abs (Vector3.Dot (targetDirection, Vector3.up)) > 0.99F)
			return;
		
		EulerHelper.FixAngle (desiredRotation, ref m_Rotation);
		float angularDamping = kAngularDamping * Time.deltaTime;
		// For example, with damping 10 and a 0.02-second frame, the yaw moves 20% of the gap,
		// capped at 10 degrees by the 500 degrees per second limit.
		float rotation = Mathf.Lerp (m_Rotation, desiredRotation, angularDamping);	
		float velocity = rotation - m_Rotation;
		float maxVelocity = kMaxAngularSpeed * Time.deltaTime;
		velocity =  Mathf.Clamp(velocity, -maxVelocity, maxVelocity);
		m_Rotation += velocity;
		
	}
	
	void SmoothHeight (Vector3 targetPosition, Vector3 targetDirection, float cameraDistance, bool hasContact)
	{
		// Calculate the height the camera want's to get at
		float targetHeight = targetPosition.y - targetDirection.y * cameraDistance;
		if (hasContact)
		{
			// With contact, damping eases back toward kHeightDamping; without contact it drops at
			// once to kHeightDampingInAir, so the height follows more loosely.
			m_HeightDamping = Mathf.Lerp (m_HeightDamping, kHeightDamping, Time.deltaTime * 1.3F);
		}
		else
		{
			m_HeightDamping = kHeightDampingInAir;
		}
		float heightDamping = m_HeightDamping * Time.deltaTime;
		
		// Damp the height
		m_Height = Mathf.Lerp (m_Height, targetHeight, heightDamping);
	}
	
	Vector3 UpdatePlacement (Vector3 targetPosition)
	{
		// m_Rotation is in degrees. The camera sits m_CurrentCameraDistance behind the target
		// along that yaw, and the damped height replaces y.
		Quaternion rotation = Quaternion.AxisAngle (Vector3.up, m_Rotation * Mathf.Deg2Rad);
		Vector3 position, finalPosition;
		var dir = new Vector3 (0, 0, m_CurrentCameraDistance);
		position = rotation * dir;
	
		finalPosition = targetPosition - position;
		finalPosition.y = m_Height;
		return finalPosition;		
	}
}
