/*
 * Each frame, writes three sine waves into the material's _waveTime color. Each phase is time ×
 * speed plus offset, wrapped by 2π, so the red, green and blue channels swing between -1 and 1,
 * while alpha carries offset unchanged.
 */
using UnityEngine;

public class FoamController : MonoBehaviour {
	
	public float offset1 = 0.0f;
	public float offset2 = 0.2f;
	public float offset3 = 0.0f;
	public float offset = 0.0f;
	public float speed1 = 0.2f;
	public float speed2 = 0.15f;
	public float speed3 = 0.4f;
	public float speed4 = 0.4f;
	
	public void Update () {
		float t1 = (Time.time * speed1 + offset1) % (2 * Mathf.PI);
    	float t2 = (Time.time * speed2 + offset2) % (2 * Mathf.PI);
    	float t3 = (Time.time * speed3 + offset3) % (2 * Mathf.PI);

		renderer.material.SetColor("_waveTime", new Color(Mathf.Sin(t1), Mathf.Sin(t2), Mathf.Sin(t3), offset));
	}
	
}
