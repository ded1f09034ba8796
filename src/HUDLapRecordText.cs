/*
 * On LevelStart, if a lap record exists, writes it into the TextMesh and plays the intro clip.
 * GetReady plays the exit clip only when isShowing records that the intro ran.
 */
using UnityEngine;

public class HUDLapRecordText : MonoBehaviour {

	private bool isShowing = false;
	
	private void LevelStart () {
		if (PlayerState.singleton.DoesLapRecordExist()) {
			(GetComponent (typeof(TextMesh)) as TextMesh).text = LevelHighScore.LapRecordsString(PlayerState.singleton.GetLapRecordName(), PlayerState.singleton.GetLapRecord());
			animation.Play("lap_record_text_in");
			isShowing = true;
		}
	}
	
	private void GetReady () {
		if (isShowing) {
			animation.Play("lap_record_text_out");
			isShowing = false;
		}
	}
}
