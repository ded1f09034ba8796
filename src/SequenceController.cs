/*
 * Drives the game's screens through m_State and scene loads. Callers request a transition with
 * AttemptSequence, which schedules the private method of that name through Invoke after a fade.
 * While that invoke is pending, IsLocked refuses further requests. The controller survives scene
 * loads. OnLevelWasLoaded reacts to each newly loaded scene: it creates a GameManager for play
 * levels and hands the practice world to the map screen. Level progression, chapter starts and
 * final-level checks come from MapInfo, using level indexes offset by kFirstPlayLevel.
 */
using UnityEngine;


// The SequenceController is the central controller for the flow of the game
public class SequenceController: MonoBehaviour 
{
    /// <summary>
    /// OnLevelWasLoaded and Update read this value to decide what to do with a newly loaded scene
    /// and with per-frame input.
    /// </summary>
    private enum State
    {
        PublisherLogos,
        MainMenu,
        SetupMenu,
        DemoLoop,
        PlayingGame,
        MapScreen,
        AdventureChapterScreen,
        ChapterWelcome,
        HiScore,
        DemoFinishedRegisterGameLoop,
    };

    const float kDisplayBackgroundLevelCycle = 15; // how long to show background image before switching to level

    /// <summary>
    /// Scene numbers. Play levels start at scene 4, so level index i loads as scene i + 4.
    /// </summary>
    public const int kGameLoaderLevel = 0;
    public const int kMapscreenLevel = 1;
    public const int kAdventureChapterScreenLevel = 2;
    public const int kChapterWelcomeScreen = 3;
    public const int kFirstPlayLevel = 4;
    
    public GameManager m_GameManagerPrefab;

    public GameObject m_IntroLogosPrefab;
    public GameObject  m_MainMenuPrefab;
    public MapScreen m_MapScreenPrefab;
    public GameObject m_DemoLoopPrefab;
    public GameObject m_DemoVersionCompletePrefab;
    public GameObject m_HighScore;
    
    /// <summary>
    /// Searches by tag on every access and returns null when no object carries the tag.
    /// </summary>
    public static SequenceController singleton
    {
        get
        {
            GameObject instance = GameObject.FindGameObjectWithTag("SequenceController");
            if (instance != null)
            {
                return (SequenceController) instance.GetComponent(typeof(SequenceController));
            }
            else
            {
                Debug.Log("singleton broken");
                return null;
            }
        }
    }

    float m_DemoLoopTime = 0.0f;

    BackgroundLevelCamera m_BackgroundCamera;
    GameManager m_GameManager;
    PlayerState m_PlayerState;
    GameObject m_DelayedSender;
    object m_DelayedInfo;
    GameObject m_MainMenu;
    MapScreenState.Mode m_SelectedGameType;
    Level.World m_SelectedPracticeWorld;
    State m_State;

    public Level.World GetPracticeWorld()
    {
        return m_SelectedPracticeWorld;
    }

    /// <summary>
    /// True while any Invoke is pending. During a fade this makes AttemptSequence fail and stops
    /// the demo loop from switching the background.
    /// </summary>
    bool IsLocked()
    {
        return IsInvoking();
    }

    public bool AttemptSequence(string name, GameObject sender)
    {
        return AttemptSequence(name, sender, null);
    }

    /// <summary>
    /// The name must match a parameterless method of this class, because Invoke calls it by name
    /// after the delay. The sender and state are stored for that method to read. They can be
    /// overwritten only by a later successful attempt, which the lock prevents while one is
    /// pending.
    /// </summary>
    public bool AttemptSequence(string name, GameObject sender, object state)
    {
        if (IsLocked())
        {
            return false;
        }

        if(name == "EnterDemoLoop")
        {
            Invoke(name, 0.3f);
        }
        else if(name == "DemoLoopFinished")
        {
            ((FadeInGlow)m_BackgroundCamera.GetComponent(typeof(FadeInGlow))).EnterBlur();
            Invoke(name, 0.1f);
        }
        else
        {
            // Waits as long as the fade that Fadeout.Fade starts, so the scene change happens
            // after the screen is dark.
            float seconds = Fadeout.Fade();
            Invoke(name, seconds);
        }
        m_DelayedSender = sender;
        m_DelayedInfo = state;
        return true;
    }

    /// <summary>
    /// Copies lives and stars from the running GameManager into the persistent player state.
    /// </summary>
    void SavePlayerState(bool completedLevel)
    {
        m_PlayerState.lives = m_GameManager.GetLives();
        m_PlayerState.stars = m_GameManager.GetStars();
    }

    /// <summary>
    /// Outside practice mode, the game ends on the final level. If the next level starts a chapter,
    /// the welcome screen is shown first; otherwise the next level loads directly. For example,
    /// finishing index 3 gives a next index of 9, which starts chapter 1. Practice mode returns to
    /// the map screen.
    /// </summary>
    public void LevelIsFinished()
    {
        SavePlayerState(m_PlayerState.playmode == PlayMode.adventure);

        if (m_PlayerState.playmode != PlayMode.practice)
        {
            if (MapInfo.IsFinalLevel(m_PlayerState.currentLevel))
            {
                if (Application.isPanther)
                {
                    GameCompleted();
                }
                else
                {
                    DemoCompleted();
                }
            }
            else if (MapInfo.IsFirstLevelInChapter(MapInfo.NextLevel(m_PlayerState.currentLevel)))
            {
                m_State = State.ChapterWelcome;
                // Stores the next index now, so ContinueAfterChapterWelcome knows which scene to
                // load.
                m_PlayerState.currentLevel = MapInfo.NextLevel(m_PlayerState.currentLevel);
                
                ++PlayerState.singleton.currentChapter;
                
                DontDisplayBackgroundLevel();
                Screen.showCursor = false;
                Application.LoadLevel(kChapterWelcomeScreen);
            }
            else
            {
                StartLevel(MapInfo.NextLevel(m_PlayerState.currentLevel));
            }
        }
        else
        {
            Screen.showCursor = true;
            KillSender(m_DelayedSender);
            m_State = State.MapScreen;
            Application.LoadLevel(kMapscreenLevel);
        }
    }

    public void ContinueAfterChapterWelcome()
    {
        m_State = State.PlayingGame;
        DontDisplayBackgroundLevel();
        // currentLevel is an index, so the scene is that index plus kFirstPlayLevel.
        Application.LoadLevel(kFirstPlayLevel + m_PlayerState.currentLevel);
    }

    void FromPracticeToMapScreen()
    {
        StatsFile.singleton.EscapePlay();
        SavePlayerState(false);
        KillSender(m_GameManager.gameObject);
        m_GameManager = null;
        Screen.showCursor = true;
        m_State = State.MapScreen;
        Application.LoadLevel(kMapscreenLevel);
    }

    /// <summary>
    /// Travel and hardcore differ only in the playmode they set. Both continue at the chapter
    /// selection screen.
    /// </summary>
    void StartTravelmodeGame()
    {
        KillSender(m_DelayedSender);

        m_PlayerState.playmode = PlayMode.travel;
        m_State = State.AdventureChapterScreen;
        m_SelectedGameType = MapScreenState.Mode.adventure;
        Screen.showCursor = true;
        Application.LoadLevel(kAdventureChapterScreenLevel);
    }

    void StartHardcoreGame()
    {
        KillSender(m_DelayedSender);

        m_PlayerState.playmode = PlayMode.hardcore;
        m_State = State.AdventureChapterScreen;
        m_SelectedGameType = MapScreenState.Mode.adventure;
        Screen.showCursor = true;
        Application.LoadLevel(kAdventureChapterScreenLevel);
    }

    /// <summary>
    /// If no chapter beyond 0 has been played, chapter selection is skipped. The game goes straight
    /// to chapter 0's welcome screen, with currentLevel set to its first index, 0.
    /// </summary>
    void StartAdventureGame()
    {
        KillSender(m_DelayedSender);

        m_PlayerState.ResetPlayerState();
        m_PlayerState.playmode = PlayMode.adventure;
        m_SelectedGameType = MapScreenState.Mode.adventure;

        int highestChapter = MapInfo.LastUnlockedChapter();
        if (highestChapter == 0)
        {
            m_PlayerState.currentChapter = 0;
            m_PlayerState.currentLevel = MapInfo.GetFirstLevel(m_PlayerState.currentChapter);
            m_State = State.ChapterWelcome;
            Screen.showCursor = false;
            Application.LoadLevel(kChapterWelcomeScreen);
        }
        else
        {
            m_State = State.AdventureChapterScreen;
            Screen.showCursor = true;
            Application.LoadLevel(kAdventureChapterScreenLevel);
        }
    }

    /// <summary>
    /// Uses the currentChapter already stored in the player state to choose the first level.
    /// </summary>
    public void StartChapter()
    {
        KillSender(m_DelayedSender);
        m_PlayerState.ResetPlayerState();
        m_SelectedGameType = MapScreenState.Mode.adventure;

        m_PlayerState.currentLevel = MapInfo.GetFirstLevel(m_PlayerState.currentChapter);
        m_State = State.ChapterWelcome;
        Screen.showCursor = false;
        Application.LoadLevel(kChapterWelcomeScreen);
    }

    void StartPracticeNewMexico()
    {
        StartPractice(Level.World.newmexico);
    }

    void StartPracticeUnderwater()
    {
        StartPractice(Level.World.underwater);
    }

    void StartPracticeMontezuma()
    {
        StartPractice(Level.World.montezuma);
    }

    void StartPracticeScreampark()
    {
        StartPractice(Level.World.screampark);
    }

    void StartPracticeTheMonster()
    {
        StartPractice(Level.World.themonster);
    }

    void StartPracticeAncient()
    {
        StartPractice(Level.World.ancient);
    }

    /// <summary>
    /// The chosen world is kept in m_SelectedPracticeWorld. OnLevelWasLoaded passes it to the map
    /// screen once that scene is loaded.
    /// </summary>
    void StartPractice(Level.World world)
    {
        Screen.showCursor = true;
        KillSender(m_DelayedSender);
        m_PlayerState.ResetPlayerState();
        m_PlayerState.playmode = PlayMode.practice;
        m_State = State.MapScreen;
        m_SelectedGameType = MapScreenState.Mode.practice;
        m_SelectedPracticeWorld = world;
        Application.LoadLevel(kMapscreenLevel);
    }

    void MapScreenDidSelectLevel()
    {
        KillSender(m_DelayedSender);
        // The sequence state must be a boxed int level index, or this cast throws.
        int level = (int)m_DelayedInfo;
        StartLevel(level);
    }

    /// <summary>
    /// Replays the currently loaded level in practice mode. Its index is derived from the loaded
    /// scene number. StartLevel then overwrites m_State with PlayingGame.
    /// </summary>
    void GameOverToPracticeMode()
    {
        KillSender(m_DelayedSender);
        if (m_GameManager != null)
        {
            KillSender(m_GameManager.gameObject);
        }

        m_PlayerState.ResetPlayerState();
        m_PlayerState.playmode = PlayMode.practice;
        m_State = State.MapScreen;
        m_SelectedGameType = MapScreenState.Mode.practice;
        m_SelectedPracticeWorld = MapInfo.GetWorld();
        StartLevel(Application.loadedLevel - kFirstPlayLevel);
    }

    void EnterDemoLoop()
    {
        StartDemoLoop();
        KillSender(m_DelayedSender);
        if (m_GameManager != null)
        {
            KillSender(m_GameManager.gameObject);
        }
    }

    void DemoLoopFinished()
    {
        StartMainMenu("MainMenu");
        KillSender(m_DelayedSender);
    }

    void BackToMainMenu()
    {
        StartMainMenu("MainMenu");
        KillSender(m_DelayedSender);
    }

    void BackToPracticeWorldSelection()
    {
        StartMainMenu("Practice");
        KillSender(m_DelayedSender);
    }

    void SelectHiScore()
    {
        m_State = State.HiScore;
        KillSender(m_DelayedSender);
        m_BackgroundCamera.Enable();
        
        GameObject hiScore = (GameObject)Object.Instantiate(m_HighScore);
        hiScore.BroadcastMessage("Show");
    }

    /// <summary>
    /// A high score can be entered only when the game type is adventure. The same rule holds for
    /// GameCompleted and DemoCompleted.
    /// </summary>
    void GameOver()
    {
        System.Console.WriteLine("Game Over!");
        KillSender(m_DelayedSender);
        KillSender(m_GameManager.gameObject);
        m_BackgroundCamera.Enable();
        m_GameManager = null;
        
        GameObject hiScore = (GameObject)Object.Instantiate(m_HighScore);
        hiScore.BroadcastMessage("DisplayGameOver");

        if (m_SelectedGameType == MapScreenState.Mode.adventure)
        {
            hiScore.BroadcastMessage("EnterHighScore", m_PlayerState.score);
        }
    }

    void GameCompleted()
    {
        System.Console.WriteLine("Completed Game!");
        KillSender(m_DelayedSender);
        KillSender(m_GameManager.gameObject);
        m_GameManager = null;
        m_BackgroundCamera.Enable();

        GameObject hiScore = (GameObject)Object.Instantiate(m_HighScore);
        hiScore.BroadcastMessage("DisplayGameCompleted");

        if (m_SelectedGameType == MapScreenState.Mode.adventure)
        {
            hiScore.BroadcastMessage("EnterHighScore", m_PlayerState.score);
        }
    }

    void DemoCompleted()
    {
        System.Console.WriteLine("Completed Demo!");
        KillSender(m_DelayedSender);
        KillSender(m_GameManager.gameObject);
        m_GameManager = null;
        m_BackgroundCamera.Enable();

        GameObject hiScore = (GameObject)Object.Instantiate(m_HighScore);
        hiScore.BroadcastMessage("DisplayDemoEnded");

        if (m_SelectedGameType == MapScreenState.Mode.adventure)
        {
            hiScore.BroadcastMessage("EnterHighScore", m_PlayerState.score);
        }
    }

    void DemoCompletedDisplayDemoLevels()
    {
        m_BackgroundCamera.Disable();
        KillSender(m_DelayedSender);
        m_State = State.DemoFinishedRegisterGameLoop;
        Instantiate(m_DemoVersionCompletePrefab);
    }

    void SelectQuit()
    {
        StatsFile.singleton.Save();
        Application.Quit();
    }

    /// <summary>
    /// Static helpers that reach the instance through the tag lookup, so a SequenceController must
    /// exist when they are called.
    /// </summary>
    public static void ShowTitleScreen()
    {
        singleton.m_BackgroundCamera.FadeinBackgroundImage();
    }

    public static void ShowLevel()
    {
        // The background image fades out only if a new level load was actually started.
        if (singleton.DisplayNewBackgroundLevel())
        {
            singleton.m_BackgroundCamera.FadeoutBackgroundImage();
        }
    }

    /// <summary>
    /// Holding mouse button 0 and pressing "StateUp" during play ends the current level at once.
    /// </summary>
    void Update()
    {
        if (m_State == State.PlayingGame && (Input.GetMouseButton(0))  &&  Input.GetButtonDown("StateUp"))
        {
            LevelIsFinished();
        }

        // The demo loop shows a new background level every kDisplayBackgroundLevelCycle seconds,
        // fading the title in over the old one first.
        if (m_State == State.DemoLoop)
        {
            m_DemoLoopTime += Time.deltaTime;
            if (m_DemoLoopTime > kDisplayBackgroundLevelCycle)
            {
                m_DemoLoopTime = 0.0f;
                ShowLevel();
            }
            else if (m_DemoLoopTime > kDisplayBackgroundLevelCycle - BackgroundLevelCamera.kBackgroundFadeLength)
            {
                ShowTitleScreen();
            }
        }
    }

    /// <summary>
    /// Finds the tagged camera and player state before using them. DontDestroyOnLoad keeps this
    /// controller, and with it m_State, alive across Application.LoadLevel calls.
    /// </summary>
    void Awake()
    {
        m_BackgroundCamera = (BackgroundLevelCamera) GameObject.FindGameObjectWithTag("BackgroundCamera").GetComponent(typeof(BackgroundLevelCamera));
        m_PlayerState = GameObject.FindGameObjectWithTag("PlayerState").GetComponent(typeof(PlayerState)) as PlayerState;
        Instantiate(m_IntroLogosPrefab);
        m_State = State.PublisherLogos;
        m_PlayerState.ResetPlayerState();
        StatsFile.singleton.StartingUpgame();
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// The menu object persists across scene loads. The menu string selects the page that
    /// MenuController shows.
    /// </summary>
    void StartMainMenu(string menu)
    {
        Screen.showCursor = true;
        m_State = State.MainMenu;
        m_MainMenu = (GameObject) Instantiate(m_MainMenuPrefab);
        m_BackgroundCamera.Enable();
        ((FadeInGlow)m_BackgroundCamera.GetComponent(typeof(FadeInGlow))).EnterBlur();

        DontDestroyOnLoad(m_MainMenu);
        MenuController.singleton.SwitchTo(menu);
    }

    void StartDemoLoop()
    {
        Screen.showCursor = false;

        m_State = State.DemoLoop;
        m_DemoLoopTime = 0.0f;
        GameObject loop = (GameObject) Instantiate(m_DemoLoopPrefab);
        m_BackgroundCamera.Enable();

        ((FadeInGlow)m_BackgroundCamera.GetComponent(typeof(FadeInGlow))).ExitBlur();
        // If a play scene is already loaded, the image fades out so that scene shows. Otherwise
        // the title image fades in.
        if (Application.loadedLevel >= kFirstPlayLevel)
        {
            m_BackgroundCamera.FadeoutBackgroundImage();
        }
        else
        {
            m_BackgroundCamera.FadeinBackgroundImage();
        }
        
        DontDestroyOnLoad(loop);
    }

    void DeactivateDeep(GameObject go)
    {
        go.active = false;
        foreach(Transform child in go.transform)
        {
            DeactivateDeep(child.gameObject);
        }
    }
    /// <summary>
    /// Deactivates the whole hierarchy first, so it stops taking part at once, and then destroys
    /// it.
    /// </summary>
    void KillSender(GameObject menu)
    {
        if (menu != null) DeactivateDeep(menu);
        DestroyObject(menu);
    }

    /// <summary>
    /// Takes a level index. For example, index 9 loads scene 13. OnLevelWasLoaded then sees
    /// PlayingGame and sets the level up.
    /// </summary>
    void StartLevel(int level)
    {
        DontDisplayBackgroundLevel();
        m_State = State.PlayingGame;

        Screen.showCursor = false;
        Application.LoadLevel(level + kFirstPlayLevel);
    }

    /// <summary>
    /// Runs because this object persists. In PlayingGame it converts the scene number back to an
    /// index, marks the level as played, and initializes a new GameManager. Played levels feed
    /// MapInfo.LastUnlockedChapter and HasAnyLevelFrom. The map screen scene must contain a
    /// MapScreen, or this throws.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (m_State == State.PlayingGame)
        {
            if (level == kMapscreenLevel)
            {
                Debug.Log("Level is map screen! Something wrong in setup?");
            }
            else if (level == kAdventureChapterScreenLevel)
            {
                Debug.Log("Level is adventure chapter selection screen! Something wrong in setup?");
            }

            m_GameManager = (GameManager)Instantiate(m_GameManagerPrefab);

            m_PlayerState.currentLevel = level - kFirstPlayLevel;
            m_PlayerState.AddPlayedLevel(level - kFirstPlayLevel);
            m_GameManager.Initialize(m_PlayerState);
        }

        if (level < kFirstPlayLevel)
        {
            m_BackgroundCamera.Disable();
        }

        if (level == kMapscreenLevel)
        {
            if(MapScreen.singleton == null)
            {
                throw new System.Exception("Mapscreen is not loaded!!!!!");
            }
            MapScreen.singleton.SelectPracticeLevel(m_SelectedPracticeWorld , m_PlayerState);
        }
    }

    void DontDisplayBackgroundLevel()
    {
        m_BackgroundCamera.Disable();
    }

    /// <summary>
    /// Refuses while a sequence is pending, so a background swap never races a scheduled
    /// transition.
    /// </summary>
    bool DisplayNewBackgroundLevel()
    {
        if (IsLocked())
        {
            return false;
        }

        LoadRandomLevel();
        
        return true;
    }

    /// <summary>
    /// The random pick is an index. For example, 48 loads scene 52.
    /// </summary>
    void LoadRandomLevel()
    {
        Application.LoadLevel(MapInfo.RandomLevel() + kFirstPlayLevel);
    }
}
