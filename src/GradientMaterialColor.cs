/*
 * Animates a renderer's material color through five inspector colors, either looping or
 * ping-ponging over m_AnimationLength seconds, and can stop after one length.
 */
using UnityEngine;

public class GradientMaterialColor : MonoBehaviour
{
	public class Gradient {
		// Colors
		public Color[] m_Colors = {Color.white, Color.white, Color.white, Color.white, Color.white};
		
		public Color Sample(float position) {

			// Subtracting just over one from the five colors keeps index+1 in range at position 1.
			// There, 1.0 maps to 3.99999, index 3, blending almost fully to the fifth color, and
			// 0.5 maps to 1.999995, which lands near the third color.
			float numTresholds = m_Colors.Length-1.00001f; // Make the end stuff a bit safer
			position = Mathf.Clamp(position, 0.0f, 1.0f);
			position *= numTresholds;
			
			// get color index and local position
			int index = (int)position;
			float localPosition = position - index;
			
			return Color.Lerp(m_Colors[index], m_Colors[index+1], localPosition);
		}
	}
	
	public Color m_Color0 = Color.white;
	public Color m_Color1 = Color.white;
	public Color m_Color2 = Color.white;
	public Color m_Color3 = Color.white;
	public Color m_Color4 = Color.white;
	
	public bool m_PingPong;
	public bool m_StopAtEnd;
	public float m_AnimationLength = 5.0f;
	
	
	float m_BaseTime = 0.0f;
	Gradient m_Gradient = new Gradient();
	
	void Start () {
		
		// The inspector colors are copied only here, so later edits to m_Color0 to m_Color4 have
		// no effect.
		m_Gradient.m_Colors[0] = m_Color0;
		m_Gradient.m_Colors[1] = m_Color1;
		m_Gradient.m_Colors[2] = m_Color2;
		m_Gradient.m_Colors[3] = m_Color3;
		m_Gradient.m_Colors[4] = m_Color4;
		
		m_BaseTime = Time.time;
		
		// The renderer gets its own copy of the material, so the color changes reach only this
		// object.
		renderer.material = (Material)Instantiate(renderer.material);
	}
	
	void Update () {
		
		// With m_StopAtEnd the component disables itself after one length and keeps the last color
		// it set.
		if(m_StopAtEnd && Time.time >= m_BaseTime+m_AnimationLength)
		{
			enabled = false;
			return;
		}
		
		// The position goes back and forth between 0 and 1 with m_PingPong, else runs 0 to 1 again.
		float gradientPosition = (m_PingPong ? PingPong(Time.time - m_BaseTime, m_AnimationLength) : Repeat(Time.time - m_BaseTime, m_AnimationLength)) / m_AnimationLength;
		
		// Get the color from gradient
		Color newColor = m_Gradient.Sample(gradientPosition);	
		
		renderer.material.SetColor("_Color", newColor);
	}
	
	
	static float Repeat(float t, float length)
	{
	    return t - Mathf.Floor(t / length) * length;
	}
	
	static float PingPong(float t, float length)
	{
	    t = Repeat(t, length * 2.0f);
	    return length - Mathf.Abs(t - length);
	}
	
	static float UnitPingPong(float t, float length)
	{
	    return PingPong(t, length) / length;
	}
	
	static float SmoothUnitPingPong(float t, float length)
	{
	    float res = PingPong(t, length) / length;
	    res *= Mathf.PI;
	    float cos = Mathf.Cos(res + Mathf.PI) + 1.0f;
	    return cos * 0.5f;
	}
}
