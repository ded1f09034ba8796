/*
 * Shows a countdown in this object's TextMesh. SetFinishTime sets the remaining seconds, and
 * Update subtracts frame time, holds at zero and redraws; StartPlay and StopPlay toggle that
 * Update.
 */
using UnityEngine;

public class HUDCountDown : MonoBehaviour {
	
	private float m_Time = 0.0f;
	
	public static string FormatTime (float time) {		
		int minutes = (int)time / 60;
		int sec = (int)time % 60;
		// Tenths digit: 7.46 gives (int)74.6 % 10 = 4.
		int fraction = (int)(time * 10) % 10;
		
		string text = minutes + ":";
		if (sec < 10) {
			text = text + "0" + sec;
		} else {
			text = text + sec;			
		}
		
		// Tenths show only under ten seconds: 65.3 prints 1:05 and 7.46 prints 0:07.4.
		if (time < 10)
			text = text + "." + fraction;
			
		return text;
	}
		
	public static string FormatTimeDeciseconds (float time) {		
		int minutes = (int)time / 60;
		int sec = (int)time % 60;
		int fraction = (int)(time * 10) % 10;
		
		string text = minutes + ":";
		if (sec < 10) {
			text = text + "0" + sec;
		} else {
			text = text + sec;			
		}
		
		// Unlike FormatTime, this always appends tenths, so 65.3 prints 1:05.3.
		text = text + "." + fraction;
		
		return text;
	}
	
	private void SetFinishTime(float timeLeft) {
		m_Time = timeLeft;
		(GetComponent (typeof(TextMesh)) as TextMesh).text = FormatTime(m_Time);	
	}
	
	private void Update () {
		m_Time = Mathf.Max (m_Time - Time.deltaTime, 0);
		
		(GetComponent (typeof(TextMesh)) as TextMesh).text = FormatTime(m_Time);	
	}
	
	private void StopPlay () {
		enabled = false;
	}
	
	private void StartPlay () {
		enabled = true;
	}		
}
