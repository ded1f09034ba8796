using UnityEngine;

/// <summary>
/// The jelly wobble of the ball's surface in sticky mode. Forces push a wobble that a spring pulls
/// back; each frame the surface is shaped from the lattice widths along the up vector and from the
/// wobble. Switched off, the surface returns to its plain shape.
/// </summary>
public class GooLattice : MonoBehaviour
{
	/// <summary>
	/// Share of the wobble's speed lost per second.
	/// </summary>
	const float kDamping = 4.0f;
	
	public float baseSize = 1.0f;
	public float midSize = 1.0f;
	public float topSize = 1.0f;
	public float snapBack = 1.0f;
	public float elasticity = 40.0f;
	
	Vector3 m_Up = Vector3.up;
	Vector3 m_Wobble = Vector3.zero;
	Vector3 m_WobbleSpeed = Vector3.zero;
	
	public void SetUpVector(Vector3 up)
	{
		if (up.sqrMagnitude > Mathf.Epsilon)
			m_Up = Vector3.Normalize(up);
	}
	
	public Vector3 GetUpVector()
	{
		return m_Up;
	}
	
	public void AddForce(Vector3 force)
	{
		m_WobbleSpeed += force;
	}
	
	void Update()
	{
		float dt = Time.deltaTime;
		
		// The spring pulls the wobble back to rest; snapBack makes it stiffer.
		m_WobbleSpeed -= m_Wobble * elasticity * snapBack * dt;
		m_WobbleSpeed *= Mathf.Clamp(1.0f - kDamping * dt, 0.0f, 1.0f);
		m_Wobble += m_WobbleSpeed * dt;
		
		// The three lattice rows set the width across the up vector; the height keeps the volume and
		// takes the wobble along up.
		float width = (baseSize + midSize + topSize) / 3.0f;
		float height = 1.0f / (width * width) + Vector3.Dot(m_Wobble, m_Up);
		
		Vector3 localUp = transform.InverseTransformDirection(m_Up);
		Vector3 localWobble = transform.InverseTransformDirection(m_Wobble);
		transform.localScale = new Vector3(
			Mathf.Lerp(width, height, Mathf.Abs(localUp.x)) + Mathf.Abs(localWobble.x) * (1 - Mathf.Abs(localUp.x)),
			Mathf.Lerp(width, height, Mathf.Abs(localUp.y)) + Mathf.Abs(localWobble.y) * (1 - Mathf.Abs(localUp.y)),
			Mathf.Lerp(width, height, Mathf.Abs(localUp.z)) + Mathf.Abs(localWobble.z) * (1 - Mathf.Abs(localUp.z)));
	}
	
	void OnDisable()
	{
		m_Wobble = Vector3.zero;
		m_WobbleSpeed = Vector3.zero;
		transform.localScale = Vector3.one;
	}
}
