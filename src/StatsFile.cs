/*
 * Collects per-level play statistics in memory and stores them in PlayerPrefs. The singleton is
 * created and loaded on first access; gameplay calls (falls, timeouts, framerate samples, level
 * completion) add values to FloatStat slots indexed by the current level, and Save writes them
 * out. In the editor, every method but FinishedLevel returns early; its Save call still returns
 * early there.
 */
using UnityEngine;

public class StatsFile
{
    /// <summary>
    /// Running min, max, last and sum of a value; a min of -1 marks a stat with no samples, which
    /// is how Load leaves keys never saved.
    /// </summary>
    public struct FloatStat
    {
        public float min;
        public float max;
        public float last;
        public float sum;

        public void Add(float v)
        {
            // The first sample sets both bounds, so the sentinel never leaks into min or max.
            if (min == -1f)
            {
                min = v;
                max = v;
            }
            else
            {
                min = Mathf.Min(v, min);
                max = Mathf.Max(v, max);
            }
            last = v;
            sum += v;
        }

        public void Save(string name)
        {
            // Empty stats write nothing, so no -1 values are stored.
            if (min != -1f)
            {
                PlayerPrefs.SetFloat(name + " - min", min);
                PlayerPrefs.SetFloat(name + " - max", max);
                PlayerPrefs.SetFloat(name + " - last", last);
                PlayerPrefs.SetFloat(name + " - sum", sum);
            }
        }

        /// <summary>
        /// Missing keys give -1 for min, max and last and 0 for sum, which is exactly the empty
        /// state Add and Save expect.
        /// </summary>
        public void Load(string name)
        {
            min = PlayerPrefs.GetFloat(name + " - min", -1f);
            max = PlayerPrefs.GetFloat(name + " - max", -1f);
            last = PlayerPrefs.GetFloat(name + " - last", -1f);
            sum = PlayerPrefs.GetFloat(name + " - sum", 0f);
        }
    }

    private int m_LostLifes = 0;

    /// <summary>
    /// One slot per level index; indices from MapInfo and currentLevel must stay below 1000.
    /// </summary>
    private FloatStat[] m_PlayerDie = new FloatStat[1000];
    private FloatStat[] m_Timeout = new FloatStat[1000];
    private FloatStat[] m_CompletionTime = new FloatStat[1000];
    private FloatStat[] m_StarsCollected = new FloatStat[1000];
    private FloatStat[] m_FrameRate = new FloatStat[1000];
    private FloatStat[] m_AvgFramerate = new FloatStat[1000];
    /// <summary>
    /// Starting at -5 lets the first framerate sample pass the five-second gap check shortly after
    /// startup.
    /// </summary>
    private float m_LastFramerateSample = -5f;

    private static StatsFile singletonVariable = null;
    public static StatsFile singleton
    {
        get
        {
            // Lazy creation means the first access also reads every level's stats from
            // PlayerPrefs.
            if (singletonVariable == null)
            {
                singletonVariable = new StatsFile();
                singletonVariable.Load();
            }
            return singletonVariable;
        }
    }

    /// <summary>
    /// Null entries in MapInfo.levels are skipped; every other level's stats are saved.
    /// </summary>
    public void Save()
    {
        if (MyApplication.isEditor)
        {
            return;
        }
        foreach (Level level in MapInfo.levels)
        {
            if (level == null)
            {
                continue;
            }
            m_PlayerDie[level.index].Save("PlayerDie " + level.index);
            m_Timeout[level.index].Save("Timeout " + level.index);
            m_CompletionTime[level.index].Save("CompletionTime " + level.index);
            m_StarsCollected[level.index].Save("StarsCollected " + level.index);
            m_FrameRate[level.index].Save("Framerate " + level.index);
            m_AvgFramerate[level.index].Save("AverageFramerate " + level.index);
        }

        // The same stats are written again under keys built from the level title; Load reads only
        // the index-based keys.
        foreach (Level level in MapInfo.levels)
        {
            if (level == null)
            {
                continue;
            }
            m_PlayerDie[level.index].Save(MapInfo.GetTitle(level.index) + " PlayerDie");
            m_Timeout[level.index].Save(MapInfo.GetTitle(level.index) + " Timeout");
            m_CompletionTime[level.index].Save(MapInfo.GetTitle(level.index) + " CompletionTime");
            m_StarsCollected[level.index].Save(MapInfo.GetTitle(level.index) + " StarsCollected");
            m_FrameRate[level.index].Save(MapInfo.GetTitle(level.index) + " Framerate");
            m_AvgFramerate[level.index].Save(MapInfo.GetTitle(level.index) + " AverageFramerate");
        }
    }

    /// <summary>
    /// Fills the arrays from the index-based keys written by the first loop in Save.
    /// </summary>
    private void Load()
    {
        if (MyApplication.isEditor)
        {
            return;
        }
        foreach (Level level in MapInfo.levels)
        {
            if (level == null)
            {
                continue;
            }
            m_PlayerDie[level.index].Load("PlayerDie " + level.index);
            m_Timeout[level.index].Load("Timeout " + level.index);
            m_CompletionTime[level.index].Load("CompletionTime " + level.index);
            m_StarsCollected[level.index].Load("StarsCollected " + level.index);
            m_FrameRate[level.index].Load("Framerate " + level.index);
            m_AvgFramerate[level.index].Load("AverageFramerate " + level.index);
        }
    }

    public void UpdateFramerate()
    {
        if (MyApplication.isEditor)
        {
            return;
        }
        // Instantaneous rate: a 0.02 s frame gives 50.
        float v = 1f / Time.deltaTime;
        // Samples at most once per five seconds; Abs also lets sampling continue if Time.time is
        // below the last sample.
        if (Mathf.Abs(Time.time - m_LastFramerateSample) > 5f)
        {
            m_FrameRate[PlayerState.singleton.currentLevel].Add(v);
            m_LastFramerateSample = Time.time;
        }
    }

    private static string LevelName()
    {
        return MapInfo.GetTitle(PlayerState.singleton.currentLevel);
    }

    private static string LevelNameBraced()
    {
        return "(" + MapInfo.GetTitle(PlayerState.singleton.currentLevel) + ")";
    }

    public void Fallout()
    {
        if (MyApplication.isEditor)
        {
            return;
        }
        // Each event adds 1, so sum counts falls, while min, max and last stay 1.
        m_PlayerDie[PlayerState.singleton.currentLevel].Add(1f);
        m_LostLifes++;
    }

    public void Timeout()
    {
        if (MyApplication.isEditor)
        {
            return;
        }
        m_Timeout[PlayerState.singleton.currentLevel].Add(1f);
        m_LostLifes++;
    }

    public void AddStar()
    {
        if (MyApplication.isEditor)
        {
            return;
        }
    }

    public void BonusLife()
    {
        if (MyApplication.isEditor)
        {
            return;
        }
    }

    public void EscapePlay()
    {
        if (MyApplication.isEditor)
        {
            return;
        }
        Save();
    }

    public void StartLevel()
    {
        if (MyApplication.isEditor)
        {
            return;
        }
        ApplySettings.singleton.PrintToStatsFile();
        // Resetting to 0 delays the first sample of the level until more than five seconds of time
        // have passed.
        m_LastFramerateSample = 0f;
        m_LostLifes = 0;
    }

    public void StartingUpgame()
    {
    }

    /// <summary>
    /// Stars are stored as floats; the level's stats are saved right away.
    /// </summary>
    public void FinishedLevel(float time, int stars, float avgFrameRate)
    {
        m_CompletionTime[PlayerState.singleton.currentLevel].Add(time);
        m_StarsCollected[PlayerState.singleton.currentLevel].Add(stars);
        m_AvgFramerate[PlayerState.singleton.currentLevel].Add(avgFrameRate);
        Save();
    }
}
