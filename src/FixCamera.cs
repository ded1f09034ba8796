/*
 * Holds the ConstrainToPlane volume that is currently active and forwards camera position and
 * rotation requests to it. The constructor sets singleton, so the last instance built is the one
 * volumes reach. UpdatePosition and UpdateRotation need IsConstraining to be true first.
 */
using UnityEngine;

public class FixCamera : MonoBehaviour  {
	public static FixCamera singleton;
	ConstrainToPlane m_Constrain = null;
	
	FixCamera() {
		singleton = this;
	}
	
	public void StartConstrain(ConstrainToPlane constrain)
	{
		m_Constrain = constrain;
	}

	public void EndConstrain()
	{
		m_Constrain = null;
	}
	
	public bool IsConstraining() {
		return m_Constrain != null;
	}
	
	public Vector3 UpdatePosition(Vector3 targetPosition, Vector3 targetDirection, float cameraDistance) {
			return m_Constrain.ConstrainPosition(targetPosition);
	}
	
	public Quaternion UpdateRotation(Vector3 targetPosition, float screenCenterMin, float screenCenterMax) {
			return m_Constrain.ConstrainRotation(targetPosition, transform.rotation, screenCenterMin, screenCenterMax);
	}
}
