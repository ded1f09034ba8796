using UnityEngine;

/// <summary>
/// The table of the best adventure scores, kept in PlayerPrefs with the player's name. The sequence
/// controller makes it and sends Show, DisplayGameOver, DisplayGameCompleted or DisplayDemoEnded,
/// and EnterHighScore with the score of an adventure that ended.
/// </summary>
public class HighScoreTable : MonoBehaviour
{
	const int kEntries = 10;
	
	public GameObject m_PracticeButton;
	public GameObject m_DemoButton;
	
	string m_Title = "HIGH SCORES";
	int m_EnteredPlace = -1;
	
	void Show()
	{
		UpdateText();
	}
	
	void DisplayGameOver()
	{
		m_Title = "GAME OVER";
		m_PracticeButton.active = true;
		UpdateText();
	}
	
	void DisplayGameCompleted()
	{
		m_Title = "GAME COMPLETED";
		UpdateText();
	}
	
	void DisplayDemoEnded()
	{
		m_Title = "DEMO ENDED";
		m_DemoButton.active = true;
		UpdateText();
	}
	
	void EnterHighScore(int score)
	{
		// The score goes in above the first lower one, and the last entry drops off.
		int place = 0;
		while (place < kEntries && PlayerPrefs.HasKey("HighScore " + place) && PlayerPrefs.GetInt("HighScore " + place) >= score)
			place++;
		if (place == kEntries)
			return;
		
		for (int i = kEntries - 1; i > place; i--)
		{
			if (!PlayerPrefs.HasKey("HighScore " + (i - 1)))
				continue;
			PlayerPrefs.SetInt("HighScore " + i, PlayerPrefs.GetInt("HighScore " + (i - 1), 0));
			PlayerPrefs.SetString("HighScore Name " + i, PlayerPrefs.GetString("HighScore Name " + (i - 1)));
		}
		PlayerPrefs.SetInt("HighScore " + place, score);
		string name = PlayerState.singleton.playerName;
		PlayerPrefs.SetString("HighScore Name " + place, name == "" ? "PLAYER" : name);
		m_EnteredPlace = place;
		UpdateText();
	}
	
	void UpdateText()
	{
		string text = m_Title;
		for (int i = 0; i < kEntries; i++)
		{
			if (!PlayerPrefs.HasKey("HighScore " + i))
				break;
			text = text + "\n" + (i == m_EnteredPlace ? "> " : "") + (i + 1) + ". " + PlayerPrefs.GetString("HighScore Name " + i) + " " + PlayerPrefs.GetInt("HighScore " + i);
		}
		(GetComponent(typeof(TextMesh)) as TextMesh).text = text;
	}
}
