/*
 * Picks this renderer's material from the graphics quality: fastest for levels 0–1, simple for 2,
 * good for 3–5.
 */
using UnityEngine;

public class QualityMaterialSwitcher : MonoBehaviour {

	public Material fastest;
	public Material simple;
	public Material good;
	
	private int oldLevel = -1;

	// Use this for initialization
	private void Awake () {
		int level = PlayerPrefs.GetInt("UnityGraphicsQuality",3);
		GraphicsChanged(level);
	}
	
	
	private void Update () {
		
		enabled = false;
	}
	
	public void GraphicsChanged (int level) {
		// oldLevel starts at -1, so the first call always applies a material.
		if (level == oldLevel)
			return;

		// A level outside 0–5 keeps the current material but is still recorded as oldLevel.
		switch (level) {
			case 0:
			case 1:
				renderer.material = fastest;
				break;
			case 2:
				renderer.material = simple;
				break;
			case 3:
			case 4:
			case 5:
				renderer.material = good;
				break;
		}
		
		oldLevel = level;
	}
}
