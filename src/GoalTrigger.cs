using UnityEngine;

// Meshcollider won't work:
//
// 1. In scripted movement components
// 2. In level editor

public class GoalTrigger : MonoBehaviour
{
    /// <summary>
    /// Any trigger entry ends the level; the collider is not checked, and ReachedGoal ignores
    /// repeat calls.
    /// </summary>
    bool CollisionEvent (Collider other)
    {
        GameManager.singleton.ReachedGoal();
        return true;
    }
    
    void OnTriggerEnter (Collider other)
    {
        CollisionEvent(other);
    }
}
