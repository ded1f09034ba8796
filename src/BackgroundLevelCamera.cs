/*
 * Orbits this camera around the loaded level, easing its focus between the level center and the
 * respawn point while zooming between a radius-based distance and 10 units. RebuildCameraInfo
 * gathers those targets, the skybox and the distance on each play-level load. Update advances one
 * shared clock that drives the orbit angle, the focus blend and the transition-layer fade.
 */
using UnityEngine;

public class BackgroundLevelCamera : MonoBehaviour {
 
 	/// <summary>
 	/// Seconds per full orbit: at m_Time = 5 the angle is 5 * 2π / 20 = π/2.
 	/// </summary>
 	private const float kOneRevolution = 20.0f;
 	/// <summary>
 	/// Seconds to ease from the level center to the respawn point, so a full round trip takes 8.24
 	/// s.
 	/// </summary>
 	private const float kRespawnLevelCenterMove = 4.12f;
 	/// <summary>
 	/// Tilt in radians about the right axis, applied after the yaw.
 	/// </summary>
 	private const float kUpAngle = -0.4f;
 	private const float kRespawnPointDistance = 10.0f;
 	
	public void Enable () {
	    camera.enabled = true;   
		enabled = true;
		
		// Fade out layer if we're playing a level.
		if (Application.loadedLevel >= SequenceController.kFirstPlayLevel) {
			// With m_Fade already at 0, the first UpdateFade pushes it below zero, clamps it and
			// switches the layer off.
			m_Fade = 0.0f;
	    	m_FadeState = kFadeout;
	    }
	}
	
	public void Disable () {
	    camera.enabled = false;
	    enabled = false;
	}

	private float m_Distance = 60;
	private float m_LevelCenterDistance = 60;
	
	private bool kDebugBackgroundCamera = false;

	private float m_Time = 0;

	private Vector3 m_LevelCenter;
	private Vector3 m_Respawn;

	public const float kBackgroundFadeLength = 0.8f;
	private const int kNoFade = 0;
	private const int kFadein = 1;
	private const int kFadeout = 2;
	
	private float m_Fade;
	private int m_FadeState;
	
	private Camera layer;

	private void Awake () {
		layer = null;
		
		// The optional transitionCam child is the layer that UpdateFade switches on and off; it
		// starts disabled.
		if ((transform.Find("transitionCam")) != null) {
			layer = transform.Find("transitionCam").camera;
		}
		
		if (layer != null) {
			layer.enabled = false;
		}
		
		if (kDebugBackgroundCamera) {	
			RebuildCameraInfo();
			Enable();
			FadeoutBackgroundImage();
		}
		
		// Kept across loads so OnLevelWasLoaded can refresh the targets for each new level.
		DontDestroyOnLoad (this);
	}

	private void RebuildCameraInfo () {
		m_Time = 0;
		
		GameObject go = GameObject.FindGameObjectWithTag ("Respawn");
		if (go != null) {
			m_Respawn = go.transform.position;
		} else {
			m_Respawn = Vector3.zero;
			Debug.Log("Level " + (Application.loadedLevel - SequenceController.kFirstPlayLevel) + " has no respawn point!");
		}
		
		go = GameObject.FindGameObjectWithTag ("LevelCenter");
		if (go != null) {
			m_LevelCenter = go.transform.position;
		} else {
			// Without a LevelCenter tag, the focus stays on the respawn point at both ends of the
			// blend.
			m_LevelCenter = m_Respawn;
		}
		
		LevelInfo ln = LevelInfo.singleton;
		Skybox sky = GetComponent (typeof(Skybox)) as Skybox;
		if (ln != null) {
			sky.material = ln.skybox;
			// Orbit distance at the center end of the blend; a levelRadius of 50 gives 70.
			m_LevelCenterDistance = ln.levelRadius * 1.4f;
		} else {
			sky.material = null;
		}
	}
	
	public void FadeinBackgroundImage () {
		m_FadeState = kFadein;
	}
	
	public void FadeoutBackgroundImage () {
		m_FadeState = kFadeout;
	}

	private void UpdateFade () {
		if (m_FadeState == kNoFade)
			return;		

		if (layer != null) {
			if (m_FadeState == kFadein) {
				layer.enabled = true;
				// Moves by frame time over 0.8, so a full fade from 0 to 1 takes 0.8 s before the
				// state returns to kNoFade.
				m_Fade += Time.deltaTime / kBackgroundFadeLength;
				if (m_Fade > 1.0f) {
					m_Fade = 1.0f;
					m_FadeState = kNoFade;				
				} 
			} else {
				m_Fade -= Time.deltaTime / kBackgroundFadeLength;
				if (m_Fade < 0.0f) {
					m_Fade = 0.0f;
					m_FadeState = kNoFade;				
					
					layer.enabled = false;
				} 
			}
		}	
	}
	
	private void Update () {
		m_Time += Time.smoothDeltaTime;

		// handle transition between level center and respawn point
		float t = SmoothUnitPingPong (m_Time, kRespawnLevelCenterMove);		
		Vector3 focusTarget = Vector3.Lerp (m_LevelCenter, m_Respawn, t);
		Debug.DrawLine(m_Respawn, focusTarget, Color.white);
		m_Distance = Mathf.Lerp (m_LevelCenterDistance, kRespawnPointDistance, t);

		float angle = m_Time * 2 * Mathf.PI / kOneRevolution;

		Quaternion rotation = Quaternion.AxisAngle (Vector3.up, angle);
		rotation *= Quaternion.AxisAngle (Vector3.right, kUpAngle);

		// Places the camera m_Distance along the rotated forward axis from the focus, then faces
		// back along that axis toward it.
		transform.position = rotation * (Vector3.forward * m_Distance) + focusTarget;
		transform.rotation = Quaternion.LookRotation (rotation * -Vector3.forward, Vector3.up);
		
		UpdateFade ();
	}

	public void OnLevelWasLoaded (int level) {
		// Rebuilds for every play level from index 4 on, as Enable treats them.
		if (level >= SequenceController.kFirstPlayLevel) {
			RebuildCameraInfo();
		}
	}

	private static float Repeat (float t, float length) {
		// Floor-based remainder that stays in [0, length) for negative t too; Repeat(9, 4.12) =
		// 0.76.
		return t - Mathf.Floor(t / length) * length;
	}

	private static float PingPong (float t, float length) {
		t = Repeat(t, length * 2);
		// Triangle wave over [0, length]; with length 4.12, t = 6 maps to 4.12 - |6 - 4.12| =
		// 2.24.
		return length - Mathf.Abs(t - length);
	}

	private static float UnitPingPong (float t, float length) {
		return PingPong(t, length) / length;
	}

	private static float SmoothUnitPingPong (float t, float length) {
        float scale = PingPong (t, length) / length * Mathf.PI;
        // Cosine easing of the unit triangle wave: u = 0.5 gives (cos 1.5π + 1) / 2 = 0.5, and u =
        // 1 gives 1.
        float result = Mathf.Cos (scale + Mathf.PI) + 1;
        return result * 0.5f;
	}
}
