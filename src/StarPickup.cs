/*
 * Pickup that tells the game manager a star was collected.
 */
using UnityEngine;

public class StarPickup : PickupController
{
    protected override void DidPickup(GameManager manager)
    {
        manager.PickedupStar();
    }
}
