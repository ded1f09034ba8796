/*
 * Pickup that starts slow motion for m_SlowDownLength seconds on the manager's TimeScaleManager.
 */
using UnityEngine;

public class SlowmoPickup : PickupController
{
    public float m_SlowDownLength = 3f;

    protected override void DidPickup(GameManager manager)
    {
        (manager.GetComponent(typeof(TimeScaleManager)) as TimeScaleManager).PickedupSlowmo(this.m_SlowDownLength);
    }
}
