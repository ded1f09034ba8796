/*
 * Builds the menu tree at setup time: a main menu, a settings page and a practice page, each
 * started by AddMenu, with the items added after it. The whole sequence sits between PrepareMenus
 * and EndMenus. MenuGoto items switch pages by menu name. MenuCommand items carry a command name.
 * The two MenuCommandMessage entries name RegisterNow and DownloadLatest, the methods defined
 * below. Main-menu entries depend on what the player has unlocked, and practice worlds without any
 * level appear as inactive entries.
 */
using UnityEngine;

public class MainMenu : MenuController {
	public override void SetupMenu() {
		m_FrameSetup = Time.frameCount;

		// Runs before any AddMenu call, and EndMenus closes the sequence after the last item.
		PrepareMenus( 4 );

		AddMenu("MainMenu", Layout.vertical);
		AddItem(new MenuCommand("ADVENTURE","StartAdventureGame"));
		// PlayerState unlocks and the two application checks add optional entries, so the main
		// menu holds between four and nine items.
		if (PlayerState.singleton.HasPracticeMode())
			AddItem(new MenuGoto("PRACTICE","Practice"));

		if (PlayerState.singleton.HasTravelMode())
			AddItem(new MenuCommand("TRAVEL","StartTravelmodeGame"));

		if (PlayerState.singleton.HasHardcore())
			AddItem(new MenuCommand("HARDCORE","StartHardcoreGame"));
        
        AddItem(new MenuCommand("HIGHSCORE","SelectHiScore"));
		
		AddItem(new MenuGoto("SETTINGS","Settings"));
        

        if (!Application.isPanther)
            AddItem(new MenuCommandMessage("Register Now", "RegisterNow"));
        
        // A null result adds no download entry; otherwise the returned text goes into the label.
        string latestversion = Application.LatestVersionOfGooball();
        if (latestversion != null)
            AddItem(new MenuCommandMessage("Get Gooball " + latestversion + " now!", "DownloadLatest"));
        

		AddItem(new MenuCommand("Quit","SelectQuit"));

		// Sets the main menu's escape item, a command named EnterDemoLoop, separate from the
		// listed items.
		SetEscapeItem( new MenuCommand("Sequence", "EnterDemoLoop") );

		AddMenu("Settings", Layout.splitvertical);
		// Each toggle takes its option labels in order; only the graphics entry passes a third
		// argument.
		AddItem(new MenuToggle("DIFFICULTY", new string[] { "Casual", "Cool", "Tough" }));
		AddItem(new MenuToggle("GRAPHICS QUALITY", new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }, "UnityGraphicsQuality"));
		AddItem(new MenuToggle("MUSIC VOLUME", new string[] { "OFF", "QUIET", "MELLOW", "LOUD" }));
		AddItem(new MenuToggle("SOUND VOLUME", new string[] { "OFF", "QUIET", "MELLOW", "LOUD" }));
		AddItem(new MenuGoto("BACK","MainMenu"));

		AddMenu("Practice", Layout.horizontal);
		// Every world gets a slot either way, so the row always has six worlds plus BACK. The
		// order differs from the World enum, with screampark before underwater.
		if (MapInfo.HasAnyLevelFrom(Level.World.newmexico))
			AddItem(new MenuCommand("NEW MEXICO","StartPracticeNewMexico"));
		else
			AddItem(new MenuInactiveItem("NEW MEXICO"));

		if (MapInfo.HasAnyLevelFrom(Level.World.ancient))
			AddItem(new MenuCommand("ANCIENT MONTEZUMA","StartPracticeAncient"));
		else
			AddItem(new MenuInactiveItem("ANCIENT MONTEZUMA"));

		if (MapInfo.HasAnyLevelFrom(Level.World.montezuma))
			AddItem(new MenuCommand("MONTEZUMA","StartPracticeMontezuma"));
		else
			AddItem(new MenuInactiveItem("MONTEZUMA"));

		if (MapInfo.HasAnyLevelFrom(Level.World.screampark))
			AddItem(new MenuCommand("SCREAMPARK","StartPracticeScreampark"));
		else
			AddItem(new MenuInactiveItem("SCREAMPARK"));

		if (MapInfo.HasAnyLevelFrom(Level.World.underwater))
			AddItem(new MenuCommand("UNDERWATER","StartPracticeUnderwater"));
		else
			AddItem(new MenuInactiveItem("UNDERWATER"));

		if (MapInfo.HasAnyLevelFrom(Level.World.themonster))
			AddItem(new MenuCommand("THE MONSTER","StartPracticeTheMonster"));
		else
			AddItem(new MenuInactiveItem("THE MONSTER"));

		AddItem(new MenuGoto("BACK","MainMenu"));

		EndMenus();
	}

    /// <summary>
    /// Leaves fullscreen and calls the registration routine, then asks the sequence controller for
    /// EnterDemoLoop, passing this menu's object.
    /// </summary>
    void RegisterNow()
    {
        Screen.fullScreen = false;
        Application.RegisterAmbrosiaNow();
        SequenceController.singleton.AttemptSequence("EnterDemoLoop", gameObject);
    }

    /// <summary>
    /// Leaves fullscreen like RegisterNow, but requests no sequence afterwards.
    /// </summary>
    void DownloadLatest()
    {
        Screen.fullScreen = false;
        Application.DownloadLatestVersionNow();
    }
}
