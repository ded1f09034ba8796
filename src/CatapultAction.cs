using UnityEngine;

public class CatapultAction : AreaAction
{
	public float m_Force = 1000;
	public bool m_CatapultAway;
	public Vector3 m_Direction;
	public float m_RepeatDelay = 0.3F;
	
	float lastHit;
	
	protected override void Action (Rigidbody rb)
	{	
		// Ignores hits within m_RepeatDelay seconds of the last one.
		if (Time.time - lastHit > m_RepeatDelay)
		{
			BallController ballController = rb.GetComponent (typeof (BallController)) as BallController;
			if (ballController != null)
			{
				ballController.UnStick ();
			}
			lastHit = Time.time;
			// Pushes away from the pad centre in away mode, else along the pad's launch direction,
			// scaled by mass so every ball gets the same acceleration.
			Vector3 direction = m_CatapultAway ? rb.position - transform.position : transform.TransformDirection (m_Direction);
			rb.AddForce (m_Force * Vector3.Normalize (direction) * rb.mass);
		}
	}
	
	void OnDrawGizmos ()
	{
		if (!m_CatapultAway)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawRay (transform.position, transform.TransformDirection (m_Direction));
		}
	}
}
