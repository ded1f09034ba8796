/*
 * Shows or hides every direct child by graphics quality: level 0 deactivates them and any other
 * level activates them. Awake applies the stored UnityGraphicsQuality, default 3.
 */
using UnityEngine;

public class QualityDisabler : MonoBehaviour {

	// Use this for initialization
	private void Awake () {
		int level = PlayerPrefs.GetInt("UnityGraphicsQuality", 3);
		GraphicsChanged(level);
	}
	
	
	private void Update () {
		
		// Turns itself off on its first frame.
		enabled = false;
	}
	
	private void SetChildrenActive (bool act) {
		foreach (Transform tr in transform) {
			tr.gameObject.active = act;
		}
	}
	
	public void GraphicsChanged (int level) {
		switch (level) {
		case 0:
			SetChildrenActive(false);
			break;
		default:
			SetChildrenActive(true);
			break;
		}
	}
}
