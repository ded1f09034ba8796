/*
 * Plays a HUD intro by sampling its clip manually. GetReady picks gui_in, or else top gui_in,
 * resets the clock and plays it. Update then samples the clip at the elapsed time and disables
 * itself once the clip ends. StopPlay plays the matching out clip.
 */
using UnityEngine;

public class HUDPivot : MonoBehaviour {
	private float m_Time = 0.0f;
	private AnimationClip m_Animation = null;
	
	private void Update () {
		// Waits for GetReady to set m_Animation.
		if (m_Animation == null)
			return;
		m_Time = m_Time + Time.deltaTime;

		if (m_Time < m_Animation.length) {
			gameObject.SampleAnimation(m_Animation, m_Time);
		} else {
			// Sampling at exactly the clip length lands on the final pose even when the last frame
			// overshoots it.
			gameObject.SampleAnimation(m_Animation, m_Animation.length);
			// We're done animating, lets not waste our cpu time!
			enabled = false;
		}
	}

	private void GetReady () {
		if (animation["gui_in"] != null) {
			m_Animation = animation["gui_in"].clip;
			m_Time = 0.0f;
			animation.Play("gui_in");
		}
		else if (animation["top gui_in"] != null){
			m_Animation = animation["top gui_in"].clip;
			m_Time = 0.0f;
			animation.Play("top gui_in");
		}
	}

	private void StopPlay (bool falling) {
		if (animation["gui_out"] != null) {
      		animation.Play("gui_out");
  		} else if (animation["top gui_out"] != null) {
      		animation.Play("top gui_out");
		}
	}
}
