/*
 * Reports any collision or trigger entry to GameManager as a fall-out. Reset puts the object on
 * layer 0.
 */
using UnityEngine;

public class FalloutCollider : MonoBehaviour
{
	
	void Reset ()
	{
		gameObject.layer = 0;
	}
	
	bool CollisionEvent ()
	{
		GameManager.singleton.FalloutColliderWasHit ();
		return true;
	}
	
	void OnCollisionEnter (Collision collisionInfo)
	{
		CollisionEvent ();
	}
	
	void OnTriggerEnter (Collider other)
	{
		CollisionEvent ();
	}
}
