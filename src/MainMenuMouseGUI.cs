/*
 * Makes a main-menu object react to the mouse. Hovering swaps in the highlighted material, starts
 * the shake animation if none is playing, and plays the root object's sound. Clicking requests the
 * sequence named m_ActionName.
 */
using UnityEngine;

public class MainMenuMouseGUI : MouseGUI {
	public Material m_HighlightedMaterial;
	public Material m_NormalMaterial;
	public string m_ActionName;

	public override void MouseClick() {
		SequenceController.singleton.AttemptSequence(m_ActionName, transform.root.gameObject);
	}

	public override void MouseEnter() {
		renderer.material = m_HighlightedMaterial;
		if( !animation.isPlaying ) {
			 animation.Play("shake");
		}
		transform.root.audio.Play();
	}

	public override void MouseExit() {
		renderer.material = m_NormalMaterial;
	}
}
