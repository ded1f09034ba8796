/*
 * Builds and queries a fixed table of the game's playable levels, grouped into chapters, and maps
 * between a level's play order and its scene index. SetupLevels fills the static arrays through
 * AddChapter and AddLevel calls, where call order is play order. It then records the last level
 * and chapter. Every query first makes sure that table exists, either through the levels property
 * or an explicit null check, and then searches it by index. A level's index plus
 * SequenceController.kFirstPlayLevel gives the scene that Application.LoadLevel loads. The build
 * differs with Application.isPanther, which chooses between a long list of eleven chapters and a
 * short list of three.
 */
using UnityEngine;

class MapInfo
{
    /// <summary>
    /// Filled lazily on first use and ordered by play number. Slots past the final level stay null,
    /// so loops over it skip null entries.
    /// </summary>
    private static Level[] m_Levels = null;
    private static Level.World m_CurrWorld;
    /// <summary>
    /// Starts at -1 so that the first AddChapter call makes it chapter 0.
    /// </summary>
    private static int m_CurrChapter = -1;
    private static int m_FinalLevel;
    private static int m_FinalChapter;
    /// <summary>
    /// Holds the index of each chapter's first level. Chapters that SetupLevels never adds keep the
    /// int default 0, and their title slot stays null.
    /// </summary>
    private static int[] m_ChapterStart = new int[11];
    private static string[] m_ChapterTitles = new string[11];
    /// <summary>
    /// The next free slot in m_Levels, which is also the play number the next added level receives.
    /// </summary>
    private static int m_CurrLevel = 0;

    public static Level[] levels 
    {
        get
        {
            if (m_Levels == null)
            {
                SetupLevels();
            }

            return m_Levels;
        }
    }

    /// <summary>
    /// Must run before the AddLevel calls of its chapter. The -1 start marker lets the first
    /// AddLevel that follows record the chapter's start index.
    /// </summary>
    static void AddChapter(string title, Level.World world)
    {
        ++m_CurrChapter;
        m_CurrWorld = world;
        m_ChapterStart[m_CurrChapter] = -1;
        m_ChapterTitles[m_CurrChapter] = title;
    }

    /// <summary>
    /// Stores two numbers per level: number is its position in play order, and index is its scene
    /// offset. For example, "Area 51" is added third, so it gets number 2 and index 3, and it loads
    /// as scene 3 + kFirstPlayLevel.
    /// </summary>
    static void AddLevel(string title, int index)
    {
        if (m_CurrLevel < 0 || m_CurrLevel >= m_Levels.Length) throw new System.Exception("Attempt to insert level " + m_CurrLevel + " when max level is " + (m_Levels.Length-1));
        if ((m_CurrChapter < 0) || (m_CurrChapter > m_ChapterStart.Length)) throw new System.Exception("Attempt to insert level " + m_CurrLevel + " into chapter " + m_CurrChapter + " outside [0,10] range");

        if (m_ChapterStart[m_CurrChapter] == -1)
        {
            m_ChapterStart[m_CurrChapter] = index;
        }

        m_Levels[m_CurrLevel] = new Level();
        m_Levels[m_CurrLevel].chapter = m_CurrChapter;
        m_Levels[m_CurrLevel].world = m_CurrWorld;
        m_Levels[m_CurrLevel].title = title;
        m_Levels[m_CurrLevel].linePtr = -1;
        m_Levels[m_CurrLevel].number = m_CurrLevel;
        m_Levels[m_CurrLevel].index = index;

        ++m_CurrLevel;
    }

    /// <summary>
    /// Must be called after the last AddLevel. With 61 levels in the long list, m_FinalLevel
    /// becomes 60 and m_FinalChapter becomes 10. With the 6 levels of the short list they become 5
    /// and 2.
    /// </summary>
    static void ThatWasTheFinalLevel()
    {
        m_FinalLevel = m_CurrLevel - 1;
        m_FinalChapter = m_CurrChapter;
    }

    /// <summary>
    /// Indexes do not follow play order. Chapter 1, for example, plays indexes 9, 6, 8, 4, 7. In
    /// the short list, the "Montezuma" title becomes chapter number 2, because chapter numbers
    /// count AddChapter calls, not the constant names.
    /// </summary>
    static void SetupLevels()
    {
        const string kChapter1 = "Introduction";
        const string kChapter2 = "Area 51";
        const string kChapter3 = "UFO Crash Site";
        const string kChapter4 = "Montezuma";
        const string kChapter5 = "Space";
        const string kChapter6 = "Scream Park";
        const string kChapter7 = "Underwater";
        const string kChapter8 = "Aztec Spacerace";
        const string kChapter9 = "Cruel World";
        const string kChapter10 = "Dementia";
        const string kChapter11 = "Evil Finale";
        bool fullVersion = Application.isPanther;
 
        // Has room for 70 levels. AddLevel throws once m_CurrLevel would reach this length.
        m_Levels = new Level[70];

        if (fullVersion)
        {
            AddChapter(kChapter1, Level.World.newmexico);        
            {
                AddLevel("Welcome", 0);
                AddLevel("Lagoon", 1);
                AddLevel("Area 51", 3);
            }

            AddChapter(kChapter2, Level.World.newmexico);
            {
                AddLevel("Into the bowl", 9);
                AddLevel("Hi aliens", 6);       
                AddLevel("Play Catch", 8);
                AddLevel("Easy does it", 4);
                AddLevel("King of the hill", 7);
            }

            AddChapter(kChapter3, Level.World.newmexico);
            {
                AddLevel("Go into the light", 15);
                AddLevel("Down the slide", 14);
                AddLevel("Aliens?", 5);
                AddLevel("Wall-Climber", 10);
                AddLevel("Up & away", 16);
            }

            AddChapter(kChapter4, Level.World.ancient);
            {
                AddLevel("Quagmire", 17);
                AddLevel("Gardener's Dream", 21);
                AddLevel("Funky curves", 18);
                AddLevel("Twisted stairs", 19);
                AddLevel("Islands", 20);
                AddLevel("Perfumed Swamp", 22);
                AddLevel("Monte's Playground", 23);
            }

            AddChapter(kChapter5, Level.World.montezuma);
            {
                AddLevel("Lost in Space", 24);
                AddLevel("Vacuum Delivery", 25);
                AddLevel("Deep Space", 26);
                AddLevel("Trip'n'skip", 27);
                AddLevel("Gamma Rays", 28);
            }

            AddChapter(kChapter6, Level.World.screampark);
            {
                AddLevel("Wheel 'o Fortune", 30);
                AddLevel("Freestyle", 31);
                AddLevel("Barmy Balloons", 32);
                AddLevel("Circling Cherubs", 33);
                AddLevel("Devil Slides", 34);
                AddLevel("Clover Spin", 35);
            }

            AddChapter(kChapter7, Level.World.underwater);
            {
                AddLevel("Under The Sea", 42);
                AddLevel("Tilter", 48);
                AddLevel("The Palace", 44);
                AddLevel("Down below", 45);
                AddLevel("Spinner", 47);
                AddLevel("Going Deeper", 43);
                AddLevel("Triple bowls 'o fun", 46);
            }

            AddChapter(kChapter8, Level.World.montezuma);
            {
                AddLevel("Warp", 29);
                AddLevel("Dimension 6", 50);
                AddLevel("Faster, Faster", 52);
                AddLevel("Rattataz", 51);
                AddLevel("Intrusion", 53);
            }

            AddChapter(kChapter9, Level.World.themonster);
            {
                AddLevel("Nightmare", 54);
                AddLevel("Serpent's Tail", 55);
                AddLevel("Propellor screams", 56);
                AddLevel("Balancing Act", 57);
                AddLevel("Slippery stairs", 63);
                AddLevel("Serpentine Twist", 59);
            }

            AddChapter(kChapter10, Level.World.screampark);
            {
                AddLevel("Twister", 36);
                AddLevel("Dentist's Dream", 37);
                AddLevel("Round & Round", 38);
                AddLevel("Barrel Roll", 39);
                AddLevel("Narrow Escape", 40);
                AddLevel("Roundabout", 41);
            }

            AddChapter(kChapter11, Level.World.themonster);
            {
                AddLevel("Crushing Cubes", 58);
                AddLevel("Bit Of Blood", 60);
                AddLevel("Screaming Spin", 61);
                AddLevel("Mount Goom", 62);
                AddLevel("Eternal Spin", 65);
                AddLevel("Monster's Maze", 64);
            }
        }
        else
        {
            AddChapter(kChapter1, Level.World.newmexico);        
            {
                AddLevel("Welcome", 0);
                AddLevel("Lagoon", 1);
                AddLevel("Area 51", 3);
            }

            AddChapter(kChapter2, Level.World.newmexico);
            {
                AddLevel("Into the bowl", 9);
                AddLevel("King of the hill", 7);
            }

            AddChapter(kChapter4, Level.World.ancient);
            {
                AddLevel("Quagmire", 17);
            }
        }

        ThatWasTheFinalLevel();
    }

    /// <summary>
    /// Looks up the world of the player's current level, which is stored as an index.
    /// </summary>
    public static Level.World GetWorld()
    {
        PlayerState ps = PlayerState.singleton;
        return GetWorld(ps.currentLevel);
    }

    /// <summary>
    /// When no SequenceController exists, the world comes from the scene's LevelInfo instead of
    /// from the table.
    /// </summary>
    public static Level.World GetWorld(int index)
    {
        if (MyApplication.isEditor)
        {
            return LevelInfo.singleton.world;
        }

        return LevelWithIndex(index).world;
    }
    
    /// <summary>
    /// Turns the loaded scene back into a level index. Scenes before the play levels give a
    /// negative index that matches no level, so the method returns underwater. For example, the map
    /// screen scene 1 gives 1 - 4 = -3, which yields null and then underwater.
    /// </summary>
    public static Level.World GetWorldForGlowHack()
    {
        if (MyApplication.isEditor) return Level.World.newmexico;

        int levelIndex = Application.loadedLevel - SequenceController.kFirstPlayLevel;
        Level level = LevelWithIndex(levelIndex);
        if (level == null) return Level.World.underwater;

        return level.world;
    }

    public static string GetTitle()
    {
        PlayerState ps = PlayerState.singleton;
        if (ps != null)
        {
            return GetTitle(ps.currentLevel);
        }
        return "Unknown Level";
    }

    /// <summary>
    /// The index must be one that SetupLevels added, because the level found is dereferenced
    /// without a null check.
    /// </summary>
    public static string GetTitle(int index)
    {
        return levels[LevelWithIndex(index).number].title;
    }

    /// <summary>
    /// Returns an index, which callers store directly as currentLevel. For example, chapter 3 gives
    /// 17 ("Quagmire") in both lists.
    /// </summary>
    public static int GetFirstLevel(int chapter)
    {
        if (m_Levels == null)
        {
            SetupLevels();
        }

        return m_ChapterStart[chapter];
    }

    /// <summary>
    /// Compares against the index of the level in the last filled slot. In the long list that is
    /// index 64 ("Monster's Maze"), and in the short list it is 17.
    /// </summary>
    public static bool IsFinalLevel(int index)
    {
        return index == levels[m_FinalLevel].index;
    }

    /// <summary>
    /// Reads m_ChapterStart without setting the table up first. Chapters that were never added hold
    /// 0, which equals chapter 0's start.
    /// </summary>
    public static bool IsFirstLevelInChapter(int index)
    {
        for (int i = 0; i < m_ChapterStart.Length; ++i)
        {
            if (m_ChapterStart[i] == index) return true;
        }

        return false;
    }

    /// <summary>
    /// Chapter 0 is always available, so the search starts at 1. The method returns the highest
    /// chapter whose first level has been played, with gaps allowed. For example, if indexes 9 and
    /// 17 were played but 15 was not, the result is 3. In the editor it returns m_FinalChapter.
    /// </summary>
    public static int LastUnlockedChapter()
    {
        int best = 0;
        for (int i = 1; i <= m_FinalChapter; ++i)
        {
            if ((MyApplication.isEditor)
             || (PlayerState.singleton.IsLevelPlayed(m_ChapterStart[i])))
            {
                best = i;
            }
        }

        return best;
    }

    /// <summary>
    /// Counts a level only once it has been played, except in the editor, where every filled level
    /// counts.
    /// </summary>
    public static bool HasAnyLevelFrom(Level.World world)
    {
        foreach (Level level in levels)
        {
            if (level == null) continue;
            if ((MyApplication.isEditor)
             || (PlayerState.singleton.IsLevelPlayed(level.index)))
            {
                if (level.world == world) return true;
            }
        }
        return false;
    }

    public static int NextLevel()
    {
        PlayerState ps = PlayerState.singleton;
        if (ps != null)
        {
            return NextLevel(ps.currentLevel);
        }

        return -1;
    }
    
    /// <summary>
    /// Steps to the following play number and returns that level's index. For example, NextLevel(3)
    /// finds number 2, reads slot 3, and returns 9 ("Into the bowl"). An unknown index returns -1.
    /// </summary>
    public static int NextLevel(int index)
    {
        Level level = LevelWithIndex(index);

        if (level == null) return -1;

        return levels[level.number + 1].index;
    }

    /// <summary>
    /// Searches linearly by index, not by slot, and returns null when no level has that index.
    /// </summary>
    public static Level LevelWithIndex(int index)
    {
        if (m_Levels == null)
        {
            SetupLevels();
        }
        
        foreach (Level level in m_Levels)
        {
            if (level == null) continue;
            if (level.index == index) return level;
        }

        return null;
    }

    /// <summary>
    /// Shared across calls, so two calls in a row do not return the same index.
    /// </summary>
    static int lastPick = -1;

    /// <summary>
    /// Picks only from the fixed set of indexes below, not from the whole table.
    /// </summary>
    public static int RandomLevel()
    {
        if (m_Levels == null)
        {
            SetupLevels();
        }

        int[] pick = {
            59, // Serpentine Twist
            25, // Vacuum Delivery
            23, // Monte's Playground
            9,  // Into the Bowl
            30, // Wheel 'o Fortune
            32, // Barmy Balloons
            38, // Round & Round
            48, // Tilter
            61, // Screaming Spin
            34, // Devil Slides
        };

        int idx;
        // Redraws while the pick equals the previous one. The length check keeps a one-entry list
        // from looping forever.
        do 
        {
            idx = Random.RandomRange(0, pick.Length);
        } while (pick[idx] == lastPick && pick.Length > 1);

        lastPick = pick[idx];
        return pick[idx];
    }

    public static string GetChapterTitle()
    {
        PlayerState ps = PlayerState.singleton;
        if (ps != null)
        {
            return GetChapterTitle(ps.currentChapter);
        }
        return "Unknown Chapter";
    }

    /// <summary>
    /// In the short list, chapters 3 to 10 return null.
    /// </summary>
    public static string GetChapterTitle(int chapter)
    {
        if (m_Levels == null)
        {
            SetupLevels();
        }

        return m_ChapterTitles[chapter];
    }
}
