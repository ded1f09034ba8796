using UnityEngine;

// similar to a trigger, but maintains trigger state UNTIL you move out of volume
// this is for objects whose trigger boundaries x,z can shift, without triggerring
// an exit and enter event

public class EnterExitTrigger : MonoBehaviour
{
	int m_LastCollision = -1;

	/// <summary>
	/// Reset runs when the component is added in the editor, so new triggers start disabled and
	/// Update only runs while the ball is inside.
	/// </summary>
	void Reset()
	{
		this.enabled = false;
	}

	void Update()
	{
		// OnTriggerEnter and OnTriggerStay stamp the frame; in any later frame without a new stamp,
		// Update treats the ball as gone and raises ExitTrigger.
		if (m_LastCollision == Time.frameCount)
			return;
		
		if (m_LastCollision == -1) {
			Debug.Log("EnterExitTrigger has to be disabled on startup", this);
		}
		
		m_LastCollision = -1;
		this.enabled  = false;
		
		ExitTrigger();
	}
	
	bool CollisionEvent(Collider other)
	{
		if (m_LastCollision == -1) {
			this.enabled = true;
			EnterTrigger();
		}
			
		
		m_LastCollision = Time.frameCount;
		
		
		return true;
	}

	void OnTriggerEnter( Collider other )
	{
		if (other.GetComponent(typeof(BallController)) == null)
			return;
		
		CollisionEvent(other);
	}

	void OnTriggerStay( Collider other )
	{
		OnTriggerEnter(other);
	}

	public virtual void EnterTrigger()
	{
	}
	
	public virtual void ExitTrigger()
	{
	}
}
