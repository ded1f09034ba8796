/*
 * A pickup that does nothing extra when it is collected.
 */
using UnityEngine;

public class GooPickup : PickupController
{
	public float m_Amount = 1.0f;
	
	protected override void DidPickup (GameManager manager)
	{
	}
	
}
