/*
 * Reads saved player preferences and pushes them into engine and game state: graphics tier, glow
 * effects, difficulty time scale, and music and sound volume. Awake applies them once and keeps
 * the object alive across scene loads, and OnLevelWasLoaded applies them again so objects in each
 * new scene get the current settings. Apply also writes the derived ExpensiveWater and ParticleFX
 * flags back to PlayerPrefs for other code to read.
 */
using UnityEngine;

public class ApplySettings : MonoBehaviour
{
	public static ApplySettings singleton;

	private ApplySettings()
	{
		singleton = this;
	}

	void Awake()
	{
		Apply();
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Maps a stored level of 0 to 3 to a linear volume, so the default level 2 gives 0.7; any
	/// other value, negatives included, gives full volume.
	/// </summary>
	float PrefsToSoundVolume(int level)
	{
		if (level == 0) return 0;
		if (level == 1) return 0.3f;
		if (level == 2) return 0.7f;
		if (level == 3) return 1;
		return 1;
	}

	public void PrintToStatsFile()
	{
	}

	public void Apply()
	{
		int q = PlayerPrefs.GetInt("UnityGraphicsQuality", 3);
		// Clamping lets a stored value outside 0 to 5 still pick a tier, so 9 becomes 5.
		q = Mathf.Clamp(q, 0, 5);
		
		// Only tiers 0 and 1 clear this, which turns off every FXGlow component below.
		bool expensive = true;
		
		switch (q)
		{
		case 0:
			// A limit of 1 makes textures load at half resolution on the lowest tier only.
			Texture.masterTextureLimit = 1;
			Light.pixelLightCount = 0;
			expensive = false;
			RenderTexture.enabled = true;
			PlayerPrefs.SetInt("ExpensiveWater", 0);
			PlayerPrefs.SetInt("ParticleFX", 0);
			break;
		case 1:
			Texture.masterTextureLimit = 0;
			Light.pixelLightCount = 0;
			expensive = false;
			RenderTexture.enabled = true;
			PlayerPrefs.SetInt("ExpensiveWater", 0);
			PlayerPrefs.SetInt("ParticleFX", 0);
			break;
		case 2:
			Texture.masterTextureLimit = 0;
			Light.pixelLightCount = 0;
			RenderTexture.enabled = true;
			PlayerPrefs.SetInt("ExpensiveWater", 0);
			PlayerPrefs.SetInt("ParticleFX", 1);
			break;
		case 3:
			Texture.masterTextureLimit = 0;
			Light.pixelLightCount = 1;
			RenderTexture.enabled = true;
			PlayerPrefs.SetInt("ExpensiveWater", 1);
			PlayerPrefs.SetInt("ParticleFX", 1);
			break;
		case 4:
			Texture.masterTextureLimit = 0;
			Light.pixelLightCount = 2;
			RenderTexture.enabled = true;
			PlayerPrefs.SetInt("ExpensiveWater", 1);
			PlayerPrefs.SetInt("ParticleFX", 1);
			break;
		case 5:
			Texture.masterTextureLimit = 0;
			Light.pixelLightCount = 3;
			RenderTexture.enabled = true;
			PlayerPrefs.SetInt("ExpensiveWater", 1);
			PlayerPrefs.SetInt("ParticleFX", 1);
			break;
		}
		
		// Each object tagged GraphicsChanged receives the clamped tier, not the raw stored value.
		GameObject[] everyone = GameObject.FindGameObjectsWithTag("GraphicsChanged");
		foreach (GameObject obj in everyone)
		{
			obj.SendMessage("GraphicsChanged", q);
		}

		Object[] glows = FindObjectsOfType(typeof(FXGlow));
		foreach (FXGlow glow in glows)
		{
			glow.enabled = expensive;
		}
		
		SetMeshLod(q == 0);
		
		int difficulty = PlayerPrefs.GetInt("DIFFICULTY", 1);
		// This check lets Apply run when no TimeScaleManager exists yet.
		if (TimeScaleManager.singleton != null)
		{
			TimeScaleManager.singleton.ResetToDifficultyBase(difficulty);
		}

		// Writing back the values read with a default stores that default when a key is
		// missing, so the settings menu shows the values in force.
		PlayerPrefs.SetInt("DIFFICULTY", difficulty);
		PlayerPrefs.SetInt("UnityGraphicsQuality", PlayerPrefs.GetInt("UnityGraphicsQuality", 3));
		PlayerPrefs.SetInt("MUSIC VOLUME", PlayerPrefs.GetInt("MUSIC VOLUME", 2));
		PlayerPrefs.SetInt("SOUND VOLUME", PlayerPrefs.GetInt("SOUND VOLUME", 2));
		
		MusicPlayer.singleton.SetVolume(PrefsToSoundVolume(PlayerPrefs.GetInt("MUSIC VOLUME", 2)));
		AudioListener.volume = PrefsToSoundVolume(PlayerPrefs.GetInt("SOUND VOLUME", 2));
	}

	public void OnLevelWasLoaded ()
	{
		Apply();
	}

	public static void SetMeshLod(bool low)
	{
	}
}
