using UnityEngine;

/// <summary>
/// The menu that escape opens during play. It pauses the game; CONTINUE (also escape) resumes and
/// closes it, QUIT resumes and leaves the level.
/// </summary>
public class GameMenu : MenuController {
	
	/// <summary>
	/// The open menu. Escape on it reaches the game manager too, which makes a second menu in the
	/// same frame; that one closes both.
	/// </summary>
	static GameMenu s_Open;
	
	public override void SetupMenu() {
		m_FrameSetup = Time.frameCount;
		
		PrepareMenus( 1 );
		AddMenu("GameMenu", Layout.vertical);
		AddItem(new MenuCommandMessage("CONTINUE", "Continue"));
		AddItem(new MenuCommandMessage("QUIT", "Quit"));
		SetEscapeItem( new MenuCommandMessage("CONTINUE", "Continue") );
		EndMenus();
		
		if (s_Open != null) {
			s_Open.Continue();
			Destroy(gameObject);
			return;
		}
		s_Open = this;
		TimeScaleManager.singleton.PausePlay(true);
	}
	
	void Continue() {
		TimeScaleManager.singleton.PausePlay(false);
		s_Open = null;
		Destroy(gameObject);
	}
	
	void Quit() {
		TimeScaleManager.singleton.PausePlay(false);
		s_Open = null;
		// A level started without the loader has nowhere to go back to.
		if (MyApplication.isEditor)
			Application.Quit();
		else if (PlayerState.singleton.playmode == PlayMode.practice)
			SequenceController.singleton.AttemptSequence("FromPracticeToMapScreen", gameObject);
		else
			SequenceController.singleton.AttemptSequence("EnterDemoLoop", gameObject);
	}
}
