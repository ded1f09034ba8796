/*
 * Drives the whole game through its front end: each test builds a Run, which starts the program on
 * an empty settings file, lets an optional callback seed PlayerPrefs before the first scene loads,
 * and then feeds it commands such as wait, press, hold and click. Checks read the captured output,
 * whose lines name loaded scenes, changed texts, played clips and log messages, or they read live
 * objects and private fields reached by reflection. Output accumulates, so Saw matches any earlier
 * line until Forget clears it.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// One test for each job of the game, run from the player's start.
public class JobTests
{
	/// <summary>
	/// Menus mark entries by material name, such as highlighted, normal or inactive; if nothing
	/// shows the text, Showing gives null and this throws.
	/// </summary>
	static string Material(string text) { return Run.Showing(text).renderer.material.name; }

	[Fact]
	public void StartUp()
	{
		// Quality 1 is stored before scene 0 loads, so the glow starts off. Times add up from
		// load: the second logo is on by 2.1 s, the intro music starts between 2.1 and 3.6 s, and
		// the demo loop appears between 3.6 and 8.6 s.
		using (Run run = new Run(0, () => PlayerPrefs.SetInt("UnityGraphicsQuality", 1)))
		{
			Assert.True(run.Saw("scene 0"));
			Assert.False(Run.Named("BackgroundCamera").GetComponent<FXGlow>().enabled);
			GameObject second = Run.Named("logo2");
			run.Do("wait 0.6", "press space", "wait 1.5");
			Assert.True(second.guiTexture.enabled);
			Assert.False(run.Saw("play IntroMusic"));
			run.Do("wait 1.5");
			Assert.True(run.Saw("play IntroMusic"));
			Assert.Null(Run.Named("demoloop(Clone)"));
			run.Do("wait 5");
			Assert.NotNull(Run.Named("demoloop(Clone)"));
		}
	}

	[Fact]
	public void DemoLoop()
	{
		using (Run run = new Run())
		{
			run.Do("wait 9");
			BackgroundLevelCamera camera = Run.Named("BackgroundCamera").GetComponent<BackgroundLevelCamera>();
			Assert.True(camera.enabled);
			// Any scene number starting with 1 to 9 matches, so nothing but scene 0 may load in
			// the first 9 s.
			Assert.DoesNotMatch("scene [1-9]", run.Output.ToString());
			run.Do("wait 15");
			// The word boundary keeps a longer number such as 130 from passing as 13.
			Assert.Matches("scene (63|29|27|13|34|36|42|52|65|38)\\b", run.Output.ToString().Replace("scene 0", ""));
			Vector3 before = camera.transform.position;
			run.Do("wait 1");
			Assert.NotEqual(before, camera.transform.position);
			run.Do("click demoloop", "wait 1");
			Assert.NotNull(Run.Showing("ADVENTURE"));
		}
	}

	[Fact]
	public void MainMenu()
	{
		using (Run run = new Run(0, () => PlayerPrefs.SetInt("PlayedLevels 9", 1)))
		{
			run.ToMenu();
			foreach (string item in new[] { "ADVENTURE", "PRACTICE", "HIGHSCORE", "SETTINGS", "Register Now", "Quit" })
				Assert.NotNull(Run.Showing(item));
			Assert.Null(Run.Showing("TRAVEL"));
			Assert.Null(Run.Showing("HARDCORE"));
			Assert.DoesNotContain("text item: Get", run.Output.ToString());
			// ADVENTURE starts highlighted; up wraps to Quit at the bottom, then two downs go
			// Quit, ADVENTURE, PRACTICE.
			Assert.Equal("highlighted", Material("ADVENTURE"));
			run.Do("press up");
			Assert.Equal("highlighted", Material("Quit"));
			Assert.Equal("normal", Material("ADVENTURE"));
			run.Do("press down", "press down");
			Assert.Equal("highlighted", Material("PRACTICE"));
			run.Do("click SETTINGS", "wait 0.1");
			Assert.NotNull(Run.Showing("DIFFICULTY"));
			run.Do("press escape", "wait 0.1", "press escape", "wait 1");
			Assert.NotNull(Run.Named("demoloop(Clone)"));
			Assert.Null(Run.Showing("ADVENTURE"));
		}
	}

	[Fact]
	public void RegistrationRefused()
	{
		using (Run run = new Run())
		{
			run.ToMenu();
			run.Do("click Register Now", "wait 1");
			Assert.False(Screen.fullScreen);
			Assert.True(run.Saw("log Registration is not available here; the game stays a trial."));
			Assert.NotNull(Run.Named("demoloop(Clone)"));
			Assert.Null(Run.Showing("ADVENTURE"));
			Assert.False(Application.isPanther);
			// Counts the non-null entries of the level array: the trial catalogue holds six.
			Assert.Equal(6, MapInfo.levels.Length - System.Array.FindAll(MapInfo.levels, l => l == null).Length);
		}
	}

	[Fact]
	public void Settings()
	{
		using (Run run = new Run())
		{
			run.Do("wait 23");
			Transform scenery = Run.Named("scenery").transform;
			Assert.True(scenery.GetChild(0).gameObject.active);
			run.Do("click demoloop", "wait 1", "click SETTINGS", "wait 0.1");
			Assert.True(Run.Showing("Cool") != null && Run.Showing("Good") != null);
			// Each click hits the label the quality option shows at that moment; after three
			// clicks it must stand at 0, Fastest, which also hides that scenery child, swaps the
			// decor material and turns off the glow.
			run.Do("click Good", "click Beautiful", "click Fantastic");
			Assert.Equal(0, PlayerPrefs.GetInt("UnityGraphicsQuality"));
			Assert.True(run.Saw("text option: Fastest"));
			Assert.False(scenery.GetChild(0).gameObject.active);
			Assert.Equal("fastest", Run.Named("decor").renderer.material.name);
			Assert.False(Run.Named("BackgroundCamera").GetComponent<FXGlow>().enabled);
			run.Do("click Cool");
			Assert.Equal(2, PlayerPrefs.GetInt("DIFFICULTY"));
			run.Do("hold space 0.1");
			Assert.Equal(0, PlayerPrefs.GetInt("DIFFICULTY"));
			run.Do("click MELLOW");
			Assert.Equal(3, PlayerPrefs.GetInt("MUSIC VOLUME"));
			Assert.Equal(1f, MusicPlayer.singleton.m_MusicVolume);
			run.Do("click MELLOW");
			Assert.Equal(3, PlayerPrefs.GetInt("SOUND VOLUME"));
			Assert.Equal(1f, AudioListener.volume);
			run.Do("click BACK", "wait 0.1");
			Assert.NotNull(Run.Showing("ADVENTURE"));
		}
	}

	[Fact]
	public void Adventure()
	{
		// With level 9 played the chapter map hides Montezuma; after the goal, return must mark
		// level 7, which follows 9 in catalogue order, as played.
		using (Run run = new Run(0, () => PlayerPrefs.SetInt("PlayedLevels 9", 1)))
		{
			run.ToMenu();
			run.Do("press return", "wait 2");
			Assert.True(run.Saw("scene 2"));
			Assert.NotNull(Run.Showing("Introduction"));
			Assert.Null(Run.Showing("Montezuma"));
			run.Do("click Area 51", "wait 2");
			Assert.True(run.Saw("scene 3"));
			Assert.Equal(1, PlayerState.singleton.currentChapter);
			run.Do("click Continue", "wait 14");
			Assert.True(run.Saw("scene 13"));
			run.Do("hold up 14", "press return", "wait 0.1");
			Assert.True(run.Saw("scene 11"));
			Assert.True(PlayerState.singleton.IsLevelPlayed(7));
		}
	}

	[Fact]
	public void Practice()
	{
		using (Run run = new Run(0, () => { PlayerPrefs.SetInt("PlayedLevels 1", 1); PlayerPrefs.SetInt("PlayedLevels 9", 1); }))
		{
			run.ToMenu();
			run.Do("click PRACTICE", "wait 0.1");
			// Neither played level is from the Montezuma world, so its entry is drawn inactive;
			// level 3 stays inaccessible and clicking it must not load scene 7.
			Assert.Equal("inactive", Material("ANCIENT MONTEZUMA"));
			run.Do("click NEW MEXICO", "wait 2");
			Assert.True(run.Saw("scene 1"));
			Assert.True(run.Saw("text entry(Clone): Area 51"));
			Assert.Equal(Level.State.inaccessible, MapInfo.LevelWithIndex(3).state);
			run.Do("click Area 51", "wait 2");
			Assert.False(run.Saw("scene 7"));
			run.Do("press down", "wait 0.3", "press up", "wait 0.3", "press return", "wait 14");
			Assert.True(run.Saw("scene 5"));
			Assert.Equal(PlayMode.practice, PlayerState.singleton.playmode);
			// In practice a fall costs no life, so lives stay at 5.
			run.Do("hold left 4", "wait 6");
			Assert.True(run.Saw("text state: FALL OUT"));
			Assert.Equal(5, Run.Game.GetLives());
			// Cleared so the next check sees only the scene 1 loaded after the goal.
			run.Forget();
			run.Do("hold up 14", "press return", "wait 0.1");
			Assert.True(run.Saw("scene 1"));
			run.Do("press escape", "wait 2");
			Assert.NotNull(Run.Showing("NEW MEXICO"));
		}
	}

	[Fact]
	public void LevelStart()
	{
		using (Run run = new Run(0, () => PlayerPrefs.SetFloat("LapRecords 0", 20)))
		{
			run.ToMenu();
			run.Do("press return", "wait 2", "click Continue", "wait 3");
			Assert.NotNull(Run.Ball);
			Assert.NotNull(Object.FindObjectOfType(typeof(CameraManager)));
			// With a stored 20 s record and no name, the record text ends in a space. At 3 s the
			// ball exists but is not yet active.
			foreach (string line in new[] { "text lives: 5", "text time: 1:00", "text stars: 0", "text title: Welcome", "text laprecord: LAP RECORD 0:20.0 ", "play NewMexicoMusic" })
				Assert.True(run.Saw(line), line);
			Assert.False(run.Saw("text state: GET READY!"));
			Assert.False(Run.Ball.IsActive());
			// Switched on by hand so its update also runs during the next 11 s, which the
			// Exception check then covers.
			Run.Named("hud").GetComponent<HUDPivot>().enabled = true;
			run.Do("wait 11");
			Assert.DoesNotContain("Exception", run.Output.ToString());
			Assert.True(run.Saw("text state: GET READY!"));
			Assert.True(run.Saw("text state: GO !"));
			Assert.True(Run.Ball.IsActive());
			Assert.True(Run.Ball.GetComponentInChildren(typeof(Projector)).GetComponent<Projector>().isOrthoGraphic);
		}
	}

	[Fact]
	public void BallControl()
	{
		using (Run run = new Run())
		{
			run.ToFirstLevel();
			run.Do("wait 6");
			Assert.Contains("play Idle", run.Output.ToString());
			Transform camera = ((Component)Object.FindObjectOfType(typeof(CameraManager))).transform;
			Vector3 start = Run.Ball.transform.position, cameraStart = camera.position;
			run.Do("hold up 1");
			Assert.True(Run.Ball.transform.position.z > start.z + 1);
			Assert.True(camera.position.z > cameraStart.z + 1);
			Assert.True(run.Saw("play hardRoll1"));

			GooLattice lattice = Run.Ball.surface.GetComponent<GooLattice>();
			// Holding c for 0.5 s must make the ball sticky, with the goo lattice and collider on
			// and the surface rescaled; a second after release the lattice is off and the scale is
			// back to one.
			Input.SetKey("c", true);
			run.Do("wait 0.5");
			Assert.True(Run.Ball.IsSticky());
			Assert.True(lattice.enabled);
			Assert.True(Run.Ball.surface.GetComponent<GooballCollider>().enabled);
			Assert.NotEqual(Vector3.one, Run.Ball.surface.transform.localScale);
			Input.SetKey("c", false);
			run.Do("wait 1");
			Assert.False(lattice.enabled);
			Assert.Equal(Vector3.one, Run.Ball.surface.transform.localScale);
			Assert.True(run.Saw("play stateToSoft"));
			Assert.True(run.Saw("play stateToHard"));

			run.Do("press space", "wait 0.1");
			Assert.True(run.Saw("play jumpTakeoff"));
			Assert.True(Run.Ball.transform.position.y > 0.4f);
			run.Do("wait 1");

			Transform body = Run.Named("Level Pivot").transform.GetChild(0);
			run.Do("hold w 0.5");
			// An identity rotation has w of 1 or -1, so a smaller absolute w means the level body
			// has turned.
			Assert.True(Mathf.Abs(body.rotation.w) < 0.9999f);
			// The tilt turns the level about the given point, which stays where it is.
			Vector3 point = new Vector3(1, 0.2f, 7);
			Run.Named("Level Pivot").GetComponent<LevelTilter>().Tilt(point, Quaternion.AngleAxis(10, Vector3.right));
			Assert.Equal(point, body.TransformPoint(point));
			Assert.NotEqual(point + Vector3.forward, body.TransformPoint(point + Vector3.forward));
			Run.Named("Level Pivot").GetComponent<LevelTilter>().Tilt(point, Quaternion.identity);

			// The goo surface, while on, tells the ball when it reaches the ground.
			GooballCollider goo = Run.Ball.surface.GetComponent<GooballCollider>();
			// With the controller off nothing else clears the air timer, so it must still read 1
			// after 0.1 s; enabling the goo collider must then bring it to 0.
			Run.Ball.enabled = false;
			lattice.baseSize = 1.4f;
			Run.MoveBall(new Vector3(0, 0.3f, 5), Vector3.zero);
			Run.Set(Run.Ball, "inAirTimer", 1f);
			run.Do("wait 0.1");
			Assert.Equal(1f, Run.Ball.GetInAirTime());
			goo.enabled = true;
			run.Do("wait 0.1");
			Assert.Equal(0f, Run.Ball.GetInAirTime());
		}
	}

	[Fact]
	public void Timer()
	{
		using (Run run = new Run())
		{
			run.ToFirstLevel();
			// With 5.5 s left the hurry-up sound plays within 1 s and the time-out within 6 more;
			// 5 s after that a life is gone and the ball is back in play.
			Run.Set(Run.Game, "m_Time", 5.5f);
			run.Do("wait 1");
			Assert.True(run.Saw("play hurryUp"));
			Assert.False(run.Saw("text state: TIME OUT"));
			run.Do("wait 6");
			Assert.True(run.Saw("text state: TIME OUT"));
			run.Do("wait 5");
			Assert.Equal(4, Run.Game.GetLives());
			Assert.True(run.Saw("text lives: 4"));
			Assert.True(Run.Ball.IsActive());
		}
	}

	[Fact]
	public void FallOutAndGameOver()
	{
		using (Run run = new Run())
		{
			run.ToFirstLevel();
			run.Do("hold left 4", "wait 5");
			Assert.True(run.Saw("text state: FALL OUT"));
			Assert.Equal(4, Run.Game.GetLives());
			Assert.True(Run.Ball.IsActive());
			// At zero lives the next fall ends the game and the game manager is gone.
			Run.Set(Run.Game, "m_Lives", 0);
			run.Do("hold left 4", "wait 5");
			Assert.True(Run.Game == null);
			Assert.True(run.Saw("text highscore(Clone): GAME OVER"));
		}
	}

	[Fact]
	public void Pickups()
	{
		using (Run run = new Run())
		{
			run.ToFirstLevel();
			// The tenth star within 2.7 s becomes an extra life: the counter shows 9, then lives
			// reach 6 and the star count is back to 0.
			run.Do("hold up 2.7");
			Assert.True(run.Saw("text stars: 9"));
			Assert.True(run.Saw("text lives: 6"));
			Assert.True(run.Saw("text state: Extra Life!"));
			Assert.Equal(0, Run.Game.GetStars());
			Assert.True(run.Saw("play slowmo pickup"));
			Assert.True(Time.timeScale < 0.85f);
			run.Do("wait 1");
			Assert.True(run.Saw("play goo pickup"));
			run.Do("wait 5");
			Assert.True(Time.timeScale > 0.85f);
			PlatformMover platform = Run.Named("platform").GetComponent<PlatformMover>();
			Assert.False(platform.enabled);
			Run.MoveBall(new Vector3(2, 0.3f, 22), Vector3.zero);
			run.Do("wait 0.2");
			Assert.True(platform.enabled);
			Assert.True(run.Saw("play siren"));
		}
	}

	[Fact]
	public void LevelObjects()
	{
		using (Run run = new Run())
		{
			run.ToFirstLevel();
			Assert.True(Run.Named("gate").GetComponent<PlatformMover>().enabled);

			// Each placement below puts the ball at rest on one feature and checks its effect
			// after a short wait: a forward push, a sinking raft, a lift switched on, a help text.
			Run.MoveBall(new Vector3(-4, 0.3f, 10), Vector3.zero);
			run.Do("wait 0.1");
			Assert.True(Run.Ball.rigidbody.velocity.magnitude > 3 && Run.Ball.rigidbody.velocity.z > 1);

			Run.MoveBall(new Vector3(4, 0.3f, 9), Vector3.zero);
			run.Do("wait 0.3");
			Assert.True(Run.Ball.rigidbody.velocity.z > 0.5f);

			float raft = Run.Named("raft").transform.position.y;
			Run.MoveBall(new Vector3(-4, 0.3f, 16), Vector3.zero);
			run.Do("wait 0.3");
			Assert.True(Run.Named("raft").transform.position.y < raft);

			PlatformMover lift = Run.Named("lift").GetComponent<PlatformMover>();
			Assert.False(lift.enabled);
			Run.MoveBall(new Vector3(-4, 0.3f, 21), Vector3.zero);
			run.Do("wait 0.1");
			Assert.True(lift.enabled);

			Run.MoveBall(new Vector3(0, 0.3f, 18), Vector3.zero);
			run.Do("wait 0.1");
			Assert.True(run.Saw("text help: HOLD C TO STICK TO WALLS"));

			Run.MoveBall(new Vector3(4, 0.3f, 32), Vector3.zero);
			bool constrained = false;
			// Any of the ten frames, stepped one at a time, may show the constraint; leaving for z
			// 26 must end it.
			for (int i = 0; i < 10; i++) { Engine.Frame(); constrained |= FixCamera.singleton.IsConstraining(); }
			Assert.True(constrained);
			Run.MoveBall(new Vector3(0, 0.3f, 26), Vector3.zero);
			run.Do("wait 0.1");
			Assert.False(FixCamera.singleton.IsConstraining());

			int stars = Object.FindObjectsOfType(typeof(StarPickup)).Length;
			// Rolled forward from z 37 at 6 units per second, the ball earns Smooth Move!, which
			// adds five star pickups.
			Run.MoveBall(new Vector3(0, 0.3f, 37), new Vector3(0, 0, 6));
			run.Do("wait 1.5");
			Assert.True(run.Saw("text state: Smooth Move!"));
			Assert.Equal(stars + 5, Object.FindObjectsOfType(typeof(StarPickup)).Length);
		}
	}

	[Fact]
	public void Goal()
	{
		using (Run run = new Run())
		{
			run.ToFirstLevel();
			run.Do("hold up 14");
			// Holding up for 14 s reaches the goal with all 10 stars; with no stored record this
			// run sets one.
			Assert.Contains("text levelhighscore(Clone): STARS 10 / TIME LEFT 0:4", run.Output.ToString());
			Assert.Contains("/ NEW LAP RECORD", run.Output.ToString());
			float record = PlayerPrefs.GetFloat("LapRecords 0");
			Assert.InRange(record, 5f, 20f);
			// The score is the 10 stars plus the whole seconds left: a 14.3 s record gives 10 +
			// (int)45.7 = 55.
			Assert.Equal(10 + (int)(60 - record), PlayerState.singleton.score);
			run.Do("press return", "wait 0.1");
			Assert.True(run.Saw("scene 5"));
		}
	}

	[Fact]
	public void GameMenu()
	{
		using (Run run = new Run())
		{
			run.ToFirstLevel();
			run.Do("press escape", "wait 0.1");
			Assert.NotNull(Run.Showing("CONTINUE"));
			// Escape pauses: the time scale is 0 and the level clock stays put for a second; a
			// second escape resumes.
			Assert.Equal(0f, Time.timeScale);
			object clock = Run.Get(Run.Game, "m_Time");
			run.Do("wait 1");
			Assert.Equal(clock, Run.Get(Run.Game, "m_Time"));
			run.Do("press escape", "wait 0.1");
			Assert.Null(Run.Showing("CONTINUE"));
			Assert.True(Time.timeScale > 0);
			run.Do("press escape", "wait 0.1", "press down", "press return", "wait 1");
			Assert.NotNull(Run.Named("demoloop(Clone)"));
			Assert.True(Run.Game == null);
			BackgroundLevelCamera camera = Run.Named("BackgroundCamera").GetComponent<BackgroundLevelCamera>();
			// After leaving the level, the background camera takes that level's skybox and centre.
			Assert.True(camera.GetComponent<Skybox>().material == LevelInfo.singleton.skybox && (Vector3)Run.Get(camera, "m_LevelCenter") == Run.Named("LevelCenter").transform.position);
		}
	}

	[Fact]
	public void HighScoreTable()
	{
		using (Run run = new Run(0, () => { PlayerPrefs.SetInt("HighScore 0", 100); PlayerPrefs.SetString("HighScore Name 0", "ANN"); }))
		{
			run.ToMenu();
			run.Do("click HIGHSCORE", "wait 2");
			Assert.True(run.Saw("text highscore(Clone): HIGH SCORES / 1. ANN 100"));
			run.Do("click MAIN MENU", "wait 2");
			run.Do("press return", "wait 2", "click Continue", "wait 14");
			Run.Set(Run.Game, "m_Lives", 0);
			PlayerState.singleton.score = 150;
			run.Do("hold left 4", "wait 5");
			// A game over with 150 puts the new score above ANN's 100, marked with > and the
			// default name PLAYER, and stores it as HighScore 0.
			Assert.True(run.Saw("text highscore(Clone): GAME OVER / > 1. PLAYER 150 / 2. ANN 100"));
			Assert.Equal(150, PlayerPrefs.GetInt("HighScore 0"));
			run.Do("click PRACTICE", "wait 2");
			Assert.Equal(PlayMode.practice, PlayerState.singleton.playmode);
			// Scene 4 loads once for the adventure level and once more from PRACTICE; the boundary
			// keeps scenes 40 to 49 out.
			Assert.Equal(2, Regex.Matches(run.Output.ToString(), "scene 4\\b").Count);
		}
	}

	[Fact]
	public void LevelWithoutLoader()
	{
		// Scene 4 loads straight away, with no menus: the level shows its default title and a fall
		// costs no life.
		using (Run run = new Run(4))
		{
			run.Do("wait 13");
			Assert.True(run.Saw("text state: Title Here!"));
			Assert.True(Run.Ball.IsActive());
			run.Do("hold left 4", "wait 5");
			Assert.True(run.Saw("text state: FALL OUT"));
			Assert.Equal(5, Run.Game.GetLives());
			Assert.True(Run.Ball.IsActive());
		}
	}

	[Fact]
	public void Statistics()
	{
		using (Run run = new Run())
		{
			run.ToFirstLevel();
			// One fall, then the goal: deaths are counted under both the level index and the level
			// title, and the first completion time equals the lap record it set.
			run.Do("hold left 4", "wait 5", "hold up 14");
			Assert.Equal(1f, PlayerPrefs.GetFloat("PlayerDie 0 - sum"));
			Assert.Equal(1f, PlayerPrefs.GetFloat("Welcome PlayerDie - sum"));
			Assert.Equal(10f, PlayerPrefs.GetFloat("StarsCollected 0 - last"));
			Assert.Equal(PlayerPrefs.GetFloat("LapRecords 0"), PlayerPrefs.GetFloat("CompletionTime 0 - last"));
			Assert.True(PlayerPrefs.GetFloat("Framerate 0 - max") > 0);
			Assert.True(PlayerPrefs.GetFloat("AverageFramerate 0 - last") > 0);
		}
	}

	[Fact]
	public void Quit()
	{
		using (Run run = new Run())
		{
			run.ToFirstLevel();
			run.Do("hold left 4", "wait 5");
			run.Do("press escape", "wait 0.1", "press down", "press return", "wait 1");
			// Leaving the level does not yet write the death count to the settings file; quitting,
			// reached by up from ADVENTURE, writes it as a tab-separated key and value.
			Assert.DoesNotContain("PlayerDie 0", File.ReadAllText(run.Prefs));
			run.Do("click demoloop", "wait 1", "press up", "press return", "wait 2");
			Assert.True(Engine.quitting);
			Assert.Contains("PlayerDie 0 - sum\t1", File.ReadAllText(run.Prefs));
		}
	}

	[Fact]
	public void Effects()
	{
		using (Run run = new Run())
		{
			run.Do("wait 23");
			FXGlow glow = Run.Named("BackgroundCamera").GetComponent<FXGlow>();
			Assert.True(glow.enabled);
			// Cleared so the blur checks below see only the texture coordinates of one 0.02 s
			// frame.
			GL.s_TexCoords.Clear();
			run.Do("wait 0.02");
			// The last blur runs down by m_Size, one step a texture unit.
			Assert.Equal(-glow.m_Size, GL.s_TexCoords[3].y, 4);
			Assert.Equal(-glow.m_Size / 2, GL.s_TexCoords[1].y, 4);
			// The glow colour's red channel is three quarters of m_Strength.
			Assert.Equal(glow.m_Strength * 0.75f, ((Color)Shader.s_Globals["_RTCol1"]).r, 4);
			Assert.True(Run.Named("water").renderer.material.m_Properties.ContainsKey("_waveTime"));
			Assert.True(Run.Named("foam").renderer.material.m_Properties.ContainsKey("_waveTime"));
			Assert.NotNull(Run.Static(typeof(Grabber), "tex"));
			Assert.True(Run.Named("godrays").transform.childCount > 0);
			Quaternion clouds = Run.Named("clouds").transform.rotation;
			run.Do("wait 1");
			Assert.NotEqual(clouds.w, Run.Named("clouds").transform.rotation.w);
			Assert.Equal(20f, Run.Named("clouds").transform.position.y, 3);
			// Dropping to quality 1 must switch the glow off and release the grab texture.
			PlayerPrefs.SetInt("UnityGraphicsQuality", 1);
			ApplySettings.singleton.Apply();
			run.Do("wait 0.1");
			Assert.False(glow.enabled);
			Assert.Null(Run.Static(typeof(Grabber), "tex"));
		}
	}
}
