/*
 * Base for zones that hand each Rigidbody touching them, through a trigger or a collision, to the
 * subclass's Action.
 */
using UnityEngine;

public abstract class AreaAction : MonoBehaviour
{
	abstract protected void Action(Rigidbody rb);
	
	bool CollisionEvent (Collider other)
	{
		Rigidbody rb = other.GetComponent(typeof(Rigidbody)) as Rigidbody;
		if (rb != null)
		{
			Action(rb);
		}
		return true;
	}

	void OnTriggerEnter (Collider other)
	{
		CollisionEvent(other);
	}

	/// <summary>
	/// This fires on every physics step, so Action repeats while a body stays inside.
	/// </summary>
	void OnTriggerStay (Collider other)
	{
		CollisionEvent(other);
	}

	void OnCollisionEnter (Collision other)
	{
		CollisionEvent(other.collider);
	}
}
