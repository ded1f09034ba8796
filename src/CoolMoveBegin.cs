/*
 * Records the time of the latest collision or trigger entry so CoolMoveEnd can measure how quickly
 * the move finished.
 */
using System;
using UnityEngine;

public class CoolMoveBegin : EnterExitTrigger
{
	/// <summary>
	/// Stays at -1 until the first entry and is kept out of serialization.
	/// </summary>
	[NonSerialized]
	public float m_EnterTime = -1;
	
	bool CollisionEvent (Collider other)
	{
		m_EnterTime = Time.time;
		return true;
	}
	
	void OnCollisionEnter (Collision collisionInfo)
	{
		CollisionEvent (collisionInfo.collider);
	}
	
	void OnTriggerEnter (Collider other)
	{
		CollisionEvent (other);
	}
}
