/*
 * Checks the rules under the menus and levels by calling the game's classes directly: the level
 * catalogue, lives and stars, clock text, settings, time scale and the sequence controller. Each
 * test still starts a Run for the game's state, and some set private fields through reflection to
 * reach an edge case at once.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests
{
	/// <summary>
	/// Gives the level indices of the non-null catalogue entries in array order, which is not
	/// numeric order.
	/// </summary>
	static int[] Indices() { return MapInfo.levels.Where(l => l != null).Select(l => l.index).ToArray(); }

	[Fact]
	public void LevelCatalogue()
	{
		using (new Run())
		{
			// The trial plays 0, 1, 3, 9, 7, 17 across chapters 0 to 2, so the level after 3 is 9
			// and the first level of chapter 1 is 9.
			Assert.Equal(new[] { 0, 1, 3, 9, 7, 17 }, Indices());
			Assert.Equal(new[] { 0, 0, 0, 1, 1, 2 }, MapInfo.levels.Where(l => l != null).Select(l => l.chapter).ToArray());
			Assert.Equal(9, MapInfo.NextLevel(3));
			Assert.True(MapInfo.IsFinalLevel(17));
			Assert.False(MapInfo.IsFinalLevel(7));
			Assert.Equal(9, MapInfo.GetFirstLevel(1));
			Assert.True(MapInfo.IsFirstLevelInChapter(17));
			Assert.False(MapInfo.IsFirstLevelInChapter(7));
			Assert.Equal(0, MapInfo.LastUnlockedChapter());
			Assert.False(MapInfo.HasAnyLevelFrom(Level.World.ancient));
			// Marking level 17 as played unlocks its chapter 2 and its ancient world; the next Run
			// starts on a new settings file, so this mark does not carry over.
			PlayerPrefs.SetInt("PlayedLevels 17", 1);
			Assert.Equal(2, MapInfo.LastUnlockedChapter());
			Assert.True(MapInfo.HasAnyLevelFrom(Level.World.ancient));
			Assert.False(MapInfo.HasAnyLevelFrom(Level.World.newmexico));
		}
		using (new Run(0, null, true))
		{
			Assert.Equal(61, Indices().Length);
			Assert.True(MapInfo.IsFinalLevel(64));
			Assert.Equal("Evil Finale", MapInfo.GetChapterTitle(10));
			Assert.Equal(Level.World.underwater, MapInfo.LevelWithIndex(48).world);
		}
	}

	[Fact]
	public void LivesAndStars()
	{
		using (Run run = new Run())
		{
			run.ToFirstLevel();
			GameManager game = Run.Game;
			// Every tenth star is traded for a life: 8 + 1 = 9 stays as 9, the tenth gives 0 stars
			// and 6 lives, and 25 + 1 = 26 gives 6 stars and two more lives, 8 in all.
			Run.Set(game, "m_StarCount", 8);
			game.PickedupStar();
			Assert.Equal(9, game.GetStars());
			Assert.Equal(5, game.GetLives());
			game.PickedupStar();
			Assert.Equal(0, game.GetStars());
			Assert.Equal(6, game.GetLives());
			Run.Set(game, "m_StarCount", 25);
			game.PickedupStar();
			Assert.Equal(6, game.GetStars());
			Assert.Equal(8, game.GetLives());

			// A death costs a life only in adventure mode; at zero lives it ends the game within 2
			// s.
			PlayerState.singleton.playmode = PlayMode.practice;
			game.SendMessage("PlayerDie");
			Assert.Equal(8, game.GetLives());
			PlayerState.singleton.playmode = PlayMode.adventure;
			game.SendMessage("PlayerDie");
			Assert.Equal(7, game.GetLives());
			Run.Set(game, "m_Lives", 0);
			game.SendMessage("PlayerDie");
			run.Do("wait 2");
			Assert.True(run.Saw("text highscore(Clone): GAME OVER"));
		}
	}

	[Fact]
	public void ClockTextAndTimeOut()
	{
		// Below 10 s the clock shows tenths, truncated, so 9.87 gives 0:09.8; from 10 s it shows
		// whole seconds, truncated, so 75.9 gives 1:15.
		Assert.Equal("0:09.8", HUDCountDown.FormatTime(9.87f));
		Assert.Equal("0:12", HUDCountDown.FormatTime(12.3f));
		Assert.Equal("1:15", HUDCountDown.FormatTime(75.9f));
		Assert.Equal("0:12.3", HUDCountDown.FormatTimeDeciseconds(12.3f));
		using (Run run = new Run())
		{
			run.ToFirstLevel();
			// With 0.1 s left, the time-out must not show after 0.2 s of waiting but must show by
			// 0.4 s.
			Run.Set(Run.Game, "m_Time", 0.1f);
			run.Do("wait 0.2");
			Assert.False(run.Saw("text state: TIME OUT"));
			run.Do("wait 0.2");
			Assert.True(run.Saw("text state: TIME OUT"));
		}
	}

	static string Highlighted()
	{
		foreach (TextMesh mesh in (TextMesh[])UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
			if (mesh.renderer != null && mesh.renderer.material != null && mesh.renderer.material.name == "highlighted") return mesh.text;
		return null;
	}

	[Fact]
	public void Menu()
	{
		// DIFFICULTY 7 must show as Casual. The practice list cycles between NEW MEXICO and BACK,
		// wrapping both ways.
		using (Run run = new Run(0, () => { PlayerPrefs.SetInt("PlayedLevels 9", 1); PlayerPrefs.SetInt("DIFFICULTY", 7); }))
		{
			run.ToMenu();
			run.Do("click PRACTICE", "wait 0.1");
			Assert.Equal("NEW MEXICO", Highlighted());
			run.Do("press down");
			Assert.Equal("BACK", Highlighted());
			run.Do("press down");
			Assert.Equal("NEW MEXICO", Highlighted());
			run.Do("press up");
			Assert.Equal("BACK", Highlighted());
			run.Do("press escape", "wait 0.1");
			Assert.Equal("PRACTICE", Highlighted());
			run.Do("click SETTINGS", "wait 0.1");
			Assert.NotNull(Run.Showing("Casual"));
			run.Do("press escape", "wait 0.1", "press escape", "wait 1");
			Assert.False(Engine.quitting);
			Assert.NotNull(Run.Named("demoloop(Clone)"));
		}
	}

	[Fact]
	public void SettingsApplied()
	{
		using (new Run())
		{
			FXGlow glow = Run.Named("BackgroundCamera").GetComponent<FXGlow>();
			// Quality 9 gives three pixel lights and expensive water; 2 gives none and cheap water
			// but keeps particles and glow; 0 sets the texture limit to 1 and turns off particles
			// and glow.
			PlayerPrefs.SetInt("UnityGraphicsQuality", 9);
			ApplySettings.singleton.Apply();
			Assert.Equal(3, Light.pixelLightCount);
			Assert.Equal(1, PlayerPrefs.GetInt("ExpensiveWater"));
			PlayerPrefs.SetInt("UnityGraphicsQuality", 2);
			ApplySettings.singleton.Apply();
			Assert.Equal(0, Light.pixelLightCount);
			Assert.Equal(0, PlayerPrefs.GetInt("ExpensiveWater"));
			Assert.Equal(1, PlayerPrefs.GetInt("ParticleFX"));
			Assert.True(glow.enabled);
			PlayerPrefs.SetInt("UnityGraphicsQuality", 0);
			ApplySettings.singleton.Apply();
			Assert.Equal(1, Texture.masterTextureLimit);
			Assert.Equal(0, PlayerPrefs.GetInt("ParticleFX"));
			Assert.False(glow.enabled);

			// Volume steps 0 to 3 map to 0, 0.3, 0.7 and 1, for music and sound alike.
			float[] volumes = { 0, 0.3f, 0.7f, 1 };
			for (int level = 0; level < 4; level++)
			{
				PlayerPrefs.SetInt("MUSIC VOLUME", level);
				PlayerPrefs.SetInt("SOUND VOLUME", level);
				ApplySettings.singleton.Apply();
				Assert.Equal(volumes[level], MusicPlayer.singleton.m_MusicVolume);
				Assert.Equal(volumes[level], AudioListener.volume);
			}
		}
	}

	[Fact]
	public void TimeScale()
	{
		using (Run run = new Run())
		{
			run.ToFirstLevel();
			TimeScaleManager manager = TimeScaleManager.singleton;
			Func<float> goal = () => (float)Run.Get(manager, "m_TimeScaleGoal");
			// The base goal is 0.8 plus 0.1 per difficulty step, so 0.9 at the start matches step
			// 1. Slow motion multiplies the goal by 0.7: from 1 it gives 0.7, and from hardcore's
			// 1.3 it gives 0.91, which stays after hardcore is switched off.
			Assert.Equal(0.9f, goal());
			manager.ResetToDifficultyBase(0);
			Assert.Equal(0.8f, goal());
			manager.ResetToDifficultyBase(2);
			Assert.Equal(1f, goal());
			manager.PickedupSlowmo(1);
			Assert.Equal(0.7f, goal());
			run.Do("wait 0.5");
			Assert.True(Time.timeScale < 0.8f);
			run.Do("wait 1.5");
			Assert.Equal(1f, goal());
			manager.SetHardcore(true);
			Assert.Equal(1.3f, goal());
			manager.PickedupSlowmo(1);
			Assert.Equal(0.91f, goal(), 4);
			manager.SetHardcore(false);
			Assert.Equal(0.91f, goal(), 4);
		}
	}

	[Fact]
	public void SequenceLocksAndPractice()
	{
		using (Run run = new Run(0, () => { PlayerPrefs.SetInt("PlayedLevels 0", 1); PlayerPrefs.SetInt("PlayedLevels 9", 1); }))
		{
			run.ToMenu();
			SequenceController sequence = SequenceController.singleton;
			GameObject menu = MenuController.singleton.gameObject;
			// While one sequence runs, another is refused: the high score table opens and the demo
			// loop does not.
			Assert.True(sequence.AttemptSequence("SelectHiScore", menu));
			Assert.False(sequence.AttemptSequence("EnterDemoLoop", menu));
			run.Do("wait 2");
			Assert.NotNull(Run.Named("highscore(Clone)"));
			Assert.Null(Run.Named("demoloop(Clone)"));

			run.Do("click MAIN MENU", "wait 2", "click PRACTICE", "wait 0.1", "click NEW MEXICO", "wait 2", "press return", "wait 14");
			Assert.True(run.Saw("scene 4"));
			run.Forget();
			// In practice, both the game menu's second entry and finishing the level go back to
			// the level list, scene 1.
			run.Do("press escape", "wait 0.1", "press down", "press return", "wait 2");
			Assert.True(run.Saw("scene 1"));
			run.Do("press return", "wait 14");
			run.Forget();
			sequence.LevelIsFinished();
			run.Do("wait 0.1");
			Assert.True(run.Saw("scene 1"));
		}
	}

	[Fact]
	public void SequenceAfterALevel()
	{
		using (Run run = new Run())
		{
			run.ToFirstLevel();
			// Finishing level 3 moves on to level 9, the first of chapter 1, through the chapter
			// welcome; finishing 17 ends the demo.
			PlayerState.singleton.currentLevel = 3;
			SequenceController.singleton.LevelIsFinished();
			run.Do("wait 0.1");
			Assert.True(run.Saw("scene 3"));
			Assert.Equal(1, PlayerState.singleton.currentChapter);
			Assert.Equal(9, PlayerState.singleton.currentLevel);
			run.Do("click Continue", "wait 14");
			Assert.True(run.Saw("scene 13"));
			PlayerState.singleton.currentLevel = 17;
			SequenceController.singleton.LevelIsFinished();
			run.Do("wait 0.1");
			Assert.True(run.Saw("text highscore(Clone): DEMO ENDED"));
			run.Do("click CONTINUE", "wait 2");
			Assert.True(run.Saw("text demoversion(Clone): THE TRIAL ENDS HERE"));
		}
	}

	[Fact]
	public void LapRecordKeptUnlessBeaten()
	{
		// 62.5 s shows as minutes, two-digit seconds and tenths, followed by the name.
		Assert.Equal("LAP RECORD 1:02.5 ANN", LevelHighScore.LapRecordsString("ANN", 62.5f));
		using (Run run = new Run(0, () => PlayerPrefs.SetFloat("LapRecords 0", 5)))
		{
			run.ToFirstLevel();
			run.Do("hold up 14");
			Assert.Contains("text levelhighscore(Clone): STARS", run.Output.ToString());
			Assert.DoesNotContain("NEW LAP RECORD", run.Output.ToString());
			Assert.Equal(5f, PlayerPrefs.GetFloat("LapRecords 0"));
		}
	}

	[Fact]
	public void NoStatisticsWithoutLoader()
	{
		// Loaded straight into scene 4, the level finishes but writes no statistics, and return
		// leaves the result text up.
		using (Run run = new Run(4))
		{
			run.Do("wait 13", "hold left 4", "wait 5", "hold up 14");
			Assert.Contains("text levelhighscore(Clone): STARS", run.Output.ToString());
			Assert.False(PlayerPrefs.HasKey("PlayerDie 0 - sum"));
			Assert.False(PlayerPrefs.HasKey("CompletionTime 0 - last"));
			run.Do("press return", "wait 1");
			Assert.Contains("STARS", Run.Named("levelhighscore(Clone)").GetComponent<TextMesh>().text);
		}
	}
}
