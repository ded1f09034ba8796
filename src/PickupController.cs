/*
 * Base for collectables that move as plain objects until the ball enters their trigger. They then
 * run the subclass effect once, spawn particles, play any sound, drift away, and are destroyed
 * after m_KillDelay.
 */
using UnityEngine;

public abstract class PickupController : ObjectMover
{
	
	public float m_KillDelay = 2.0f;
	public Vector3 m_SpeedAfterPickup;
	public Vector3 m_RotationSpeedAfterPickup;
	public GameObject m_PickupParticles;
	
	Vector3 m_BallVelocity = new Vector3(0.0f, 0.0f, 0.0f);
	float m_ActivationTimer = 0.0f;
	int m_Activated = 0;
	
	// Pickup implementations
	abstract protected void DidPickup(GameManager manager);
	
	Vector3 m_OriginalRotationSpeed;
	Vector3 m_OriginalSpeed;
	
	void Reset()
	{
		// Update starts switched off and is only switched on at pickup, so the pickup motion runs
		// only after collection.
		enabled = false;
	}

	void Start()
	{
		m_OriginalRotationSpeed = m_RotationSpeed;
		m_OriginalSpeed = m_Speed;
	}
	
	bool CollisionEvent (Collider other)
	{
		if (other.GetComponent(typeof(BallController)) == null) {
			return true;
		}
		
		// m_Activated 0 means not yet collected, so any later trigger contact does nothing.
		if (m_Activated == 0) {
			
			GameObject particle = (GameObject) Instantiate(m_PickupParticles, transform.position, transform.rotation);
			particle.transform.parent = transform;
			animation.Stop();
			DestroyObject(gameObject, m_KillDelay);
			enabled = true;
			m_Activated = 1;
	
			DidPickup(GameManager.singleton);
			
			if (audio != null) {
				audio.Play();
			}
			
			m_BallVelocity = other.rigidbody.velocity;
			m_BallVelocity.y = 0.0f;
		}
		return true;
	}
	
	void OnTriggerEnter (Collider other)
	{
		CollisionEvent(other);
	}
	
	// Move towards ball, and take a start velocity equal
	// to the ball velocity in the plane
	public void Update()
	{
		float deltaTime = Time.deltaTime;

		m_ActivationTimer += deltaTime;
			
		// Rotation reaches its after-pickup speed at 0.5 seconds, while speed eases in
		// quadratically and gets there at 0.7 seconds; for example, 0.35 seconds gives 0.1225/0.49
		// = 0.25.
		float a = Mathf.Min(m_ActivationTimer, 0.5f);
		m_RotationSpeed = Vector3.Lerp(m_OriginalRotationSpeed, m_RotationSpeedAfterPickup, a * 2.0f);
		
		a = Mathf.Min(m_ActivationTimer, 0.7f);
		m_Speed = Vector3.Lerp(m_OriginalSpeed, m_SpeedAfterPickup, a*a / 0.49f );
		// 1.1 times the ball's horizontal velocity is added on top of the blended value.
		m_Speed += m_BallVelocity * 1.1f;

		if( m_ActivationTimer > 1.0f ) {
			m_Activated = 2;
		}
	
		base.Update();
	}
}
