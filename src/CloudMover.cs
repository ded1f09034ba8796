using UnityEngine;

public class CloudMover : MonoBehaviour {
	public Vector3 m_Speed;
	public float m_LoopAmount;
	
	private Vector3 m_Position;
	private Vector3 m_Offset;
	
	/// <summary>
	/// Called by the editor on reset; seeds the loop amount from the spot angle of a Light on this
	/// object, if any.
	/// </summary>
	public void Reset() {
		Light light = GetComponent(typeof(Light)) as Light;
		if (light != null) {
			m_LoopAmount = light.spotAngle;
		}
	}
	
	private void Start () {
		m_Position = transform.localPosition;
	}
	
	private void Update () {
		m_Offset = m_Offset + m_Speed * Time.deltaTime;
		// Applies the accumulated offset along the object's own axes, from where it was placed.
		transform.localPosition = transform.TransformDirection(m_Offset) + m_Position;
	}
}
