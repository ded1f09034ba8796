/*
 * Sinks a floating platform while it is hit and lets it rise back afterwards. Collisions and
 * triggers feed CollisionEvent and wake the component, and Update then eases the platform back and
 * sleeps once it is level.
 */
using UnityEngine;

class WaterPlatformHit : MonoBehaviour {
	
	private Vector3 origPos;
	public GameObject m_Particles;
	public float m_SinkDistance = 0.1f;
	public float m_SinkTime = 0.1f;
	public float m_FloatTime =  0.3f;
	
	private float lastHit = 0.0f;
	private float amount = 0.0f;
	
	private bool CollisionEvent(Collider other)
	{
		// One frame's share per hit: at a deltaTime of 0.0167 with defaults, amount grows by
		// 0.0167, capped at m_SinkDistance.
		amount += Time.deltaTime / m_SinkTime * m_SinkDistance;
		lastHit = Time.time;

		if (amount > m_SinkDistance)
			amount = m_SinkDistance;
		enabled = true;
		
		return false;
	}
		
	private void OnCollisionEnter (Collision collisionInfo) {
		CollisionEvent(collisionInfo.collider);
	}
	
	private void OnTriggerEnter (Collider other) {
		CollisionEvent(other);
	}
	
	private void Awake() {
		origPos = transform.position;
	}
	
	private void Update () {
		// Rising starts 0.5 s after the last hit; with defaults, a full 0.1 dip returns in 0.3 s.
		if (lastHit + 0.5f < Time.time) {
			amount -= Time.deltaTime / m_FloatTime * m_SinkDistance;
		}
		if (amount < 0.0f) {
			amount = 0.0f;
			// Once back at the start, the component sleeps until the next hit enables it.
			enabled = false;
		}
		transform.position = origPos + new Vector3(0, -amount, 0);
	}
}
