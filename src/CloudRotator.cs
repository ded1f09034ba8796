/*
 * Spins the object about world Y by an angle that grows by rotationSpeed radians per second,
 * overwriting its rotation every frame.
 */
using UnityEngine;

public class CloudRotator : MonoBehaviour {
	public float rotationSpeed = 0.1f;
	private float m_Pos = 0;

	// Axis = 0 1 0
	// RotationSpeed = 0.1
	private void Update () {
		m_Pos = m_Pos + rotationSpeed*Time.deltaTime;
		transform.rotation = Quaternion.AxisAngle(new Vector3(0,1,0), m_Pos);
	}
}
