using UnityEngine;

/// <summary>
/// Shows the result of a finished level, keeps a beaten lap record and adds the level's points to
/// the player's score. Return, space or a click then finishes the level.
/// </summary>
public class LevelHighScore : MonoBehaviour
{
	bool m_IsShowing = false;
	
	public static string LapRecordsString(string name, float record)
	{
		return "LAP RECORD " + HUDCountDown.FormatTimeDeciseconds(record) + " " + name;
	}
	
	void DisplayHighScore(LevelHighScoreInfo info)
	{
		PlayerState playerState = PlayerState.singleton;
		
		string text = "STARS " + info.stars
			+ "\nTIME LEFT " + HUDCountDown.FormatTime(info.timeLeft)
			+ "\nBONUS " + info.bonusPoints
			+ "\nTIME " + HUDCountDown.FormatTimeDeciseconds(info.completionTime);
		
		// Only a faster time than the stored one becomes the new lap record.
		if (info.completionTime < playerState.GetLapRecord())
		{
			playerState.AddLapRecord(info.completionTime, playerState.playerName);
			text = text + "\nNEW " + LapRecordsString(playerState.playerName, info.completionTime);
		}
		
		// The level's points: one per star, one per whole second left, plus the bonus.
		playerState.score += info.stars + (int)info.timeLeft + info.bonusPoints;
		
		(GetComponent(typeof(TextMesh)) as TextMesh).text = text;
		m_IsShowing = true;
	}
	
	void Update()
	{
		if (m_IsShowing && (Input.GetKeyDown("return") || Input.GetKeyDown("space")))
			Finish();
	}
	
	void OnMouseUp()
	{
		if (m_IsShowing)
			Finish();
	}
	
	void Finish()
	{
		// A level started without the loader has no sequence to continue, so the result stays.
		if (MyApplication.isEditor)
			return;
		
		m_IsShowing = false;
		SequenceController.singleton.LevelIsFinished();
	}
}
