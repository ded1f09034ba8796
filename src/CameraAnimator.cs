/*
 * Runs the camera through scripted phases (level intro fly-in, respawn, fall-out, time-out) as a
 * state machine on m_Mode. The handlers LevelStart, RespawnBall, FallOut and TimeOut enter a phase
 * through SetMode, which resets the shared timer m_Time and re-enables the component. Each
 * LateUpdate advances m_Time and places the camera during the intro. When a phase ends, it
 * broadcasts a message such as GetReady or StartPlay from the hierarchy root. Mode 0 disables the
 * component.
 */
using System;
using UnityEngine;

public class CameraAnimator : MonoBehaviour
{
	
	/// <summary>
	/// These are the values stored in m_Mode, and 0 means idle. The three intro values must stay
	/// consecutive because LateUpdate tests them as a range.
	/// </summary>
	const int kNewLevel1 = 1;
	const int kNewLevel2 = 2;
	const int kNewLevel3 = 3;
	const int kFallOut = 4;
	const int kTimeOut = 5;
	const int kTimeOutFade = 6;
	const int kRespawn1 = 9;
	const int kRespawn2 = 10;
	const int kFallOutFade = 11;

	const float kFadeSpeed = 1;
	const float kLevelStartDistance = 50;

	/// <summary>
	/// Intro length in seconds. Awake replaces it with the fly-in clip's length when the level has
	/// one.
	/// </summary>
	float m_LevelStartTime = 12;

	int m_Mode = 0;

	float m_Time = 0;

	Transform m_LevelCenter;
	Material m_Material;

	AnimationClip m_FlyinAnimation;

	/// <summary>
	/// Any non-escape key press sets this, and it is never cleared here, so after one key press the
	/// intro runs at triple speed.
	/// </summary>
	bool m_AnyKeyPressedInFlyin;

	void Awake ()
	{
		GameObject levelCenter = GameObject.FindGameObjectWithTag ("LevelCenter");
		if (levelCenter == null)
		{
			levelCenter = GameObject.FindGameObjectWithTag ("Respawn");
		}

		m_LevelCenter = levelCenter.transform;
		m_FlyinAnimation = LevelInfo.singleton.flyinAnimation;
		if(m_FlyinAnimation != null)
		{
			m_LevelStartTime = m_FlyinAnimation.length;
		}

	}

	void AncestorMessage (string message)
	{
		Transform root = transform;
		while (root.parent != null)
		{
			root = root.parent;
		}
		root.BroadcastMessage (message);
	}

	/// <summary>
	/// Returns an eased value that falls from 1 to 0 as m_Time goes from 0 to timeRange. Halfway,
	/// cos(π/2) gives 0.5; at the end, cos(π) gives 0. m_Time is clamped, so the result stays 0
	/// afterwards.
	/// </summary>
	float AdvanceTimer (float timeRange)
	{
		float deltaTime = Time.smoothDeltaTime;
		bool anyKeyDown = Input.anyKeyDown;
		if (anyKeyDown && Input.GetKey ("escape"))
		{
			anyKeyDown = false;
		}
		m_AnyKeyPressedInFlyin |= anyKeyDown;
		if (m_AnyKeyPressedInFlyin && m_Mode == kNewLevel1)
		{
			deltaTime *= 3;
		}

		m_Time += deltaTime;
		m_Time = Mathf.Min (m_Time, timeRange);
		float time = m_Time / timeRange;
		time = (Mathf.Cos (time * Mathf.PI) + 1) * 0.5F;
		return time;
	}

	void PlaceIntroCamera (float time)
	{
		if (m_Mode == 0)
			throw new Exception ("wtf");

		// With a fly-in clip, the clip is sampled backwards: time 1 samples its start and time
		// near 0 samples its end. Meanwhile the field of view widens from 40 to 60 as time falls.
		if (m_FlyinAnimation != null && time != 0)
		{
			Transform cachedCamera = transform.parent;
			Transform cachedHolder = cachedCamera.parent;
			cachedCamera.position = cachedHolder.position;
			cachedCamera.rotation = cachedHolder.rotation;
			camera.fov = 40 + (1 - time) * 20;
			if (m_FlyinAnimation != null)
			{
				gameObject.SampleAnimation (m_FlyinAnimation, m_FlyinAnimation.length * (1 - time));
			}
		}
		else
		{
			// At time 0 this branch leaves the parent on the holder's exact pose and this
			// transform at zero local offset and rotation, so the intro ends on the resting
			// camera.
			LevelInfo levelInfo = m_LevelCenter.GetComponent (typeof (LevelInfo)) as LevelInfo;
			float eased = Mathf.Pow (1 - time, levelInfo.flyinGamma);
			Quaternion rotation = Quaternion.AxisAngle (Vector3.up, Mathf.Pow (time, 1.3F) * Mathf.PI * levelInfo.flyinRotation); 
			rotation *= Quaternion.AxisAngle (Vector3.right, (1 - eased) * Mathf.PI * levelInfo.heightDiff);				
			transform.localRotation = rotation;
			
			Transform cachedCamera = transform.parent;
			Transform cachedHolder = cachedCamera.parent;
			Vector3 flatCenter = new Vector3 (m_LevelCenter.position.x, 0, m_LevelCenter.position.z);
			Vector3 lerpedFlatCenter = Vector3.Lerp (flatCenter, cachedHolder.position, 1 - time);
			lerpedFlatCenter.y = Mathf.Lerp (m_LevelCenter.position.y + levelInfo.levelRadius * -.1f, cachedHolder.position.y, eased);
			cachedCamera.position = lerpedFlatCenter;
			
			Vector3 flatForward = cachedHolder.TransformDirection (Vector3.forward);
			flatForward.y = 0;
			float rotationBlend = Mathf.Min (time * 5, 1);
			cachedCamera.rotation = Quaternion.Lerp (cachedHolder.rotation, Quaternion.LookRotation (flatForward, Vector3.up), rotationBlend);
			
			float distance = levelInfo.levelRadius * 2;
			transform.localPosition = rotation * (Vector3.forward * -time * distance);
		}
	}

	void LateUpdate ()
	{
		if (m_Mode == 0)
		{
			enabled = false;
			return;
		}

		if (m_Mode >= kNewLevel1 && m_Mode <= kNewLevel3)
		{
			float time = AdvanceTimer (m_LevelStartTime);
			PlaceIntroCamera (time);
		}

		switch (m_Mode)
		{
			case kNewLevel1:
				// Sends GetReady once fewer than 2 seconds remain, for example after 10 seconds of
				// a 12-second intro.
				if (m_LevelStartTime - m_Time < 2)
				{
					AncestorMessage ("GetReady");
					m_Mode = kNewLevel3;
				}
			break;
			case kNewLevel2:
				if (m_Time >= m_LevelStartTime - 1)
				{
					m_Mode = kNewLevel3;
					AncestorMessage ("GetReady");
				}
			break;
			case kNewLevel3:
				if (m_Time >= m_LevelStartTime)
				{
					m_Mode = 0;
					TimeScaleManager.singleton.SetMasterTimeScale (1);
					AncestorMessage ("StartPlay");
				}
			break;
			// Respawn sends GetReady once, then waits out the get ready flyin clip, or starts play
			// at once if there is no such clip.
			case kRespawn1:
				AncestorMessage ("GetReady");
				SetMode (kRespawn2);
			break;
			case kRespawn2:
				AdvanceTimer (1000);
				if (animation["get ready flyin"] != null)
				{
					if (m_Time > animation["get ready flyin"].clip.length)
					{
						m_Mode = 0;
						AncestorMessage ("StartPlay");
					}
				}
				else
				{
					m_Mode = 0;
					AncestorMessage ("StartPlay");
				}
			break;
			case kFallOut:
				AdvanceTimer (1000);
				if (animation["camera timeout"] != null)
				{
					if (Input.anyKey || m_Time > animation["camera timeout"].clip.length - 1)
					{
						SetMode (kFallOutFade);
					}
				}
				else
				{
					SetMode (kFallOutFade);
				}
			break;
			case kFallOutFade:
				AdvanceTimer (1000);
				if (m_Time > 1)
				{
					AncestorMessage ("FallOutDone");
				}
			break;
			case kTimeOut:
				AdvanceTimer (1000);
				if (Input.anyKey || m_Time > animation["camera timeout"].clip.length - 1)
				{
					SetMode (kTimeOutFade);
				}
			break;
			case kTimeOutFade:
				AdvanceTimer (1000);
				if (m_Time > 1)
				{
					AncestorMessage ("TimeOutDone");
				}
			break;
		}
	}

	void SetMode (int mode)
	{
		// Each mode change restarts m_Time and re-enables LateUpdate. Entering either fade mode
		// also broadcasts FadeOut.
		m_Mode = mode;
		m_Time = 0;
		enabled = true;
		if (mode == kFallOutFade || mode == kTimeOutFade)
		{
			AncestorMessage ("FadeOut");
		}
	}
	
	void LevelStart ()
	{
		SetMode (kNewLevel1);
	}

	void RespawnBall ()
	{
		SetMode (kRespawn1);
	}
	
	void FallOut ()
	{
		animation.Play ("camera timeout");
		SetMode (kFallOut);
	}

	void TimeOut ()
	{
		animation.Play ("camera timeout");
		SetMode (kTimeOut);
	}

	void LevelComplete ()
	{
		animation.Play ("camera timeout");
	}

	void FadeOut ()
	{
	}

}
