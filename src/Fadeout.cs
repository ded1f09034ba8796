/*
 * Fades the screen to a colour and back by animating the _Color of a layer material on a dedicated
 * camera. The static Fade overloads forward to the most recently constructed instance and do
 * nothing if there is none. StartFade resets the timer and enables Update. Update raises alpha
 * from 0 to 1 over the fade-in length, lowers it back over the fade-out length, then disables
 * itself and the camera.
 */
using UnityEngine;

public class Fadeout : MonoBehaviour
{
	
	public Color m_DefaultFadeColor = Color.white;
	const float kFadeInTime = 1.2F;
	
	Color m_FadeoutColor;
	float m_Time,
		m_FadeInLength,
		m_FadeOutLength;
	
	static Fadeout m_Singleton;
	
	Fadeout ()
	{
		m_Singleton = this;
	}
	
	static Fadeout singleton { get { return m_Singleton; } }
	
	void Reset ()
	{
		enabled = false;
		camera.enabled = false;
		tag = "Fadeout";
	}
	
	public static float Fade ()
	{
		Fade (kFadeInTime, kFadeInTime);
		return kFadeInTime;
	}
	
	public static float Fade (float length)
	{
		Fade (length, length);
		return length;
	}
	
	public static float Fade (Color color)
	{
		Fadeout fo = singleton;
		
		if (fo != null)
		{
			fo.StartFade (color, kFadeInTime, kFadeInTime);
			return kFadeInTime;
		}
		return 0;
	}
	
	public static void Fade (Color color, float fadeInLength, float fadeOutLength)
	{
		Fadeout fo = singleton;
		
		if (fo != null)
		{
			fo.StartFade (color, fadeInLength, fadeOutLength);
			return;
		}
	}
	
	public static void Fade (float fadeInLength, float fadeOutLength)
	{
		Fadeout fo = singleton;
		
		if (fo != null)
		{
			fo.StartFade (singleton.m_DefaultFadeColor, fadeInLength, fadeOutLength);
			return;
		}
	}
	
	void Awake ()
	{
		// Copies the material so colour changes do not alter the shared asset. The copy and this
		// component both survive scene loads.
		shaderLayer.material = (Material)Instantiate (shaderLayer.material);
		Application.DontDestroyOnLoad (shaderLayer.material);
		DontDestroyOnLoad (this);
	}
	
	public void StartFade (Color color, float fadeInLength, float fadeOutLength)
	{
		m_FadeInLength = fadeInLength;
		m_FadeOutLength = fadeOutLength;
		m_FadeoutColor = color;
		m_Time = 0;
		enabled = true;
	}
	
	void Update ()
	{
		m_Time += Time.deltaTime;
		if (m_Time > m_FadeInLength + m_FadeOutLength)
		{
			enabled = false;
			camera.enabled = false;
			return;
		}
		
		Color FadeStartColor = new Color (m_FadeoutColor.r, m_FadeoutColor.g, m_FadeoutColor.b, 0);
		Color FadeEndColor = new Color (m_FadeoutColor.r, m_FadeoutColor.g, m_FadeoutColor.b, 1);
		camera.enabled = true;
		
		// With an infinite fade-out, the end test in Update never passes, so full colour holds
		// until another fade starts.
		if (m_FadeOutLength == Mathf.Infinity)
		{
			shaderLayer.material.SetColor ("_Color", FadeEndColor);
			return;
		}
		
		if (m_Time > m_FadeInLength)
		{
			// For example, with 1.2 seconds each way, m_Time 1.8 gives amount 0.5, which is half
			// alpha.
			float amount = (m_Time - m_FadeInLength) / m_FadeOutLength;
			Color shaderColor = Color.Lerp (FadeEndColor, FadeStartColor, amount);
			shaderLayer.material.SetColor ("_Color", shaderColor);
		}
		else
		{
			float amount = m_Time / m_FadeInLength;
			Color shaderColor = Color.Lerp (FadeStartColor, FadeEndColor, amount);
			shaderLayer.material.SetColor ("_Color", shaderColor);
		}
	}
}
