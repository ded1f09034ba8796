/*
 * Calls ActivateDelayed m_Delay seconds after the object wakes.
 */
using UnityEngine;

public class DelayedTrigger : ActivateTrigger
{
	
	public float m_Delay = 2;

	public void Awake ()
	{
		Invoke ("ActivateDelayed", m_Delay);
	}
	
}
