/*
 * A trigger volume that, while the ball is inside, has FixCamera place the camera on a plane or
 * line through this object and, optionally, face a fixed axis. EnterTrigger and ExitTrigger
 * register and clear it with FixCamera.singleton. CameraManager then reaches ConstrainPosition and
 * ConstrainRotation through FixCamera each frame.
 */
using UnityEngine;

public class ConstrainToPlane : EnterExitTrigger {
	public enum ConstrainMode {
		FixZDistance,
		FixYDistance,
		FixXDistance,
		FixXAndZDistance,
	};
	
	public ConstrainMode m_ConstrainMode;
	public bool m_FixRotation;
	public Vector3 m_Offset = Vector3.zero;

	/// <summary>
	/// Checks the Plane struct when the component is built: projecting (0,10,5) onto the plane y =
	/// 3 must give (0,3,5), or construction throws.
	/// </summary>
	ConstrainToPlane() {
		// test plane class
		Plane plane = new Plane( Vector3.up, Vector3.up * 3 );
		Vector3 projectedPoint = plane.ProjectPoint(Vector3.up * 10 + Vector3.forward * 5);
		if( projectedPoint != (Vector3.up*3 + Vector3.forward*5) ) {
			throw new System.Exception("Failed Plane unit test");
		}
	}
	
	public override void EnterTrigger()
	{
		FixCamera fixCamera = FixCamera.singleton;
		
		if (fixCamera != null)
			fixCamera.StartConstrain(this);		
	}

	public override void ExitTrigger()
	{
		FixCamera fixCamera = FixCamera.singleton;
		
		if (fixCamera != null)
			fixCamera.EndConstrain();
	}
	
	public virtual Vector3 ConstrainPosition(Vector3 position) {
		Vector3 normal;
		if (m_ConstrainMode == ConstrainMode.FixZDistance)
			normal = Vector3.forward;
		else if (m_ConstrainMode == ConstrainMode.FixYDistance)
			normal = Vector3.up;
		else if (m_ConstrainMode == ConstrainMode.FixXAndZDistance) {
			// This mode keeps only the target's height, pinning x and z to 0 before the offset is
			// added.
			Vector3 modifiedPosition = position;
			modifiedPosition.z = 0;
			modifiedPosition.x = 0;
			return modifiedPosition + transform.localRotation * m_Offset;
		} else
			normal = Vector3.right;
				
		// The plane passes through this object's local position, with its normal turned by the
		// local rotation. The target is projected onto it and then moved by the rotated offset.
		Plane plane = new Plane( transform.localRotation * normal, transform.localPosition);
		return plane.ProjectPoint(position) + transform.localRotation * m_Offset;
	}
		
	public virtual Quaternion ConstrainRotation(Vector3 targetPosition, Quaternion rotation, float minScreen, float maxScreen) {
		if (!m_FixRotation)
			return rotation;

			Vector3 up;
		Vector3 fwd;
			
		if (m_ConstrainMode == ConstrainMode.FixZDistance)
		{
			// The camera looks against the constrained axis scaled by the offset, so the offset's
			// sign picks the facing: an offset z of -5 gives a forward of +5 along z.
			fwd = -Vector3.forward * m_Offset.z;
			up = Vector3.up;
		}
		else if (m_ConstrainMode == ConstrainMode.FixYDistance)
		{
			fwd = -Vector3.up * m_Offset.y;
			up = Vector3.forward;
		}
		else
		{
			fwd = -Vector3.right * m_Offset.x;
			up = Vector3.up;
		}
			
		return Quaternion.LookRotation(transform.localRotation * fwd, transform.localRotation * up);
	}

	void OnDrawGizmos() {
		// draw
		Vector3 pos = transform.TransformPoint(m_Offset);
		// The gizmo rays mark the local up and right axes at the offset point.
		Vector3 front = transform.TransformDirection(Vector3.up);
		Vector3 up = transform.TransformDirection(Vector3.right);
		
		Gizmos.color = Color.green;
		Gizmos.DrawRay(pos, front);
		Gizmos.DrawRay(pos, up);
	}
}
