/*
 * Pickup that sends DoActivateTrigger to a target and all its children.
 */
using UnityEngine;

public class TriggerPickup : PickupController
{
    public GameObject m_Target;

    protected override void DidPickup(GameManager manager)
    {
        if (this.m_Target != null)
        {
            this.m_Target.BroadcastMessage("DoActivateTrigger");
        }
    }
}
