/*
 * Awards a one-time bonus when something enters this object within m_TriggerTime seconds of the
 * paired CoolMoveBegin's latest entry. On success it places a ring of star prefabs at
 * m_StarPlacement, broadcasts the message text through GameManager and plays the sound. Ten
 * seconds later it destroys the placement object along with its stars.
 */
using System;
using UnityEngine;

public class CoolMoveEnd : EnterExitTrigger
{
	
	
	const float kPlaceRadius = 2;
	const float kStarRemoveTime = 10;
	
	public AudioClip m_Sound;
	public CoolMoveBegin m_MoveBegin;
	public Transform m_StarPlacement, m_StarsHolderPrefab;
	public GameObject m_StarPrefab;
	public float m_TriggerTime = 2;
	public string m_Message = "Smooth Move!";
	public int m_StarCount = 5;
	
	float m_EnterTime = -1;
	
	bool CollisionEvent (Collider other)
	{
		// m_EnterTime latches the first success, so later entries are ignored. For example, a
		// begin at 5.0 and an end at 6.5 give a difference of 1.5, which passes the default limit
		// of 2.
		if (m_EnterTime == -1 && m_MoveBegin.m_EnterTime != -1)
		{
			float timeDiff = Mathf.Abs (m_MoveBegin.m_EnterTime - Time.time);
			Console.WriteLine("TriggerTime {0}", timeDiff);
			if (timeDiff < m_TriggerTime)
			{
				m_EnterTime = Time.time;
				Invoke ("PlaceStars", 0);
			}
		}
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
	
	
	void PlaceStars ()
	{
		for(int i=0;i < m_StarCount;i++)
		{
			GameObject star = (GameObject)Instantiate (m_StarPrefab);
			var holder = (Transform)Instantiate (m_StarsHolderPrefab);
			holder.parent = m_StarPlacement;
			holder.localPosition = Vector3.zero;
			// Stars are spread evenly around the ring: with 5 stars the holders turn by 0, 72,
			// 144, 216 and 288 degrees, given in radians. Each star is parented to the holder's
			// first grandchild.
			float angle = ((float)i / m_StarCount) * 2 * Mathf.PI;
			holder.localRotation = Quaternion.AxisAngle (Vector3.up, angle);
			star.transform.parent = holder.GetChild (0).GetChild (0);
			star.transform.localPosition = Vector3.zero;
			star.transform.localRotation = Quaternion.identity;
		}
		if (m_Message.Length != 0)
		{
			GameManager.singleton.BroadcastMessage ("PlayTextAnimation", m_Message);
		}
		if (m_Sound != null)
		{
			AudioSource.PlayClipAtPoint (m_Sound, m_StarPlacement.position, 1);
		}
		Invoke ("RemoveStars", kStarRemoveTime);
	}
	
	void RemoveStars ()
	{
		DestroyObject (m_StarPlacement.gameObject);
	}
}
