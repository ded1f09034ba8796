/*
 * Each frame writes four sawtooth phases to the material's _waveTime color, one per channel.
 */
using UnityEngine;

public class WaterControl : MonoBehaviour {
	
	public float offset1 = 0.0f;
	public float offset2 = 0.2f;
	public float offset3 = 0.0f;
	public float offset4 = 0.0f;
	public float speed1 = 0.2f;
	public float speed2 = 0.15f;
	public float speed3 = 0.4f;
	public float speed4 = 0.4f;
	
	public void Update () {
		// Wrapped into [0, 1): with speed 0.2 and offset 0, time 7 gives 1.4 % 1 = 0.4.
		float t1 = (Time.time * speed1 + offset1) % 1;
    	float t2 = (Time.time * speed2 + offset2) % 1;
    	float t3 = (Time.time * speed3 + offset3) % 1;
    	float t4 = (Time.time * speed4 + offset4) % 1;

		renderer.material.SetColor("_waveTime", new Color(t1, t2, t3, t4));
	}
}
