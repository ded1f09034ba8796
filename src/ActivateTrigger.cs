using UnityEngine;

/// <summary>
/// Sends DoActivateTrigger to the target and its children once, when the ball enters the trigger or
/// when a subclass calls ActivateDelayed.
/// </summary>
public class ActivateTrigger : MonoBehaviour
{
	public GameObject m_Target;
	
	bool m_Activated = false;
	
	void DoActivate ()
	{
		// The level is tilted at every step, so the enter message comes again while the ball
		// stays inside; the target is only started once.
		if (m_Activated || m_Target == null)
			return;
		m_Activated = true;
		m_Target.BroadcastMessage("DoActivateTrigger");
	}
	
	void ActivateDelayed ()
	{
		DoActivate();
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.GetComponent(typeof(BallController)) != null)
			DoActivate();
	}
}
