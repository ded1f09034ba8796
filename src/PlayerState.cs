/*
 * Persistent player session: lives, stars, score, name, mode, and current level and chapter, plus
 * PlayerPrefs-backed play points, lap records and played-level flags. Keys combine a fixed prefix
 * with a level number, such as "LapRecords 3", so per-level data depends on currentLevel being set
 * first. Play points and played-level flags are written only in adventure mode. Mode availability
 * is gated on MapInfo's last unlocked chapter.
 */
using UnityEngine;

public class PlayerState : MonoBehaviour
{
    private const int kMinimumPracticePlayPoints = 10;
    private const int kRestartLives = 5;

    public int lives = kRestartLives;
    public string playerName = "";

    public PlayMode playmode = PlayMode.none;

    public int currentLevel;
    public int currentChapter = 0;

    public static PlayerState singleton;

    public int stars = 0;
    public int score = 0;

    /// <summary>
    /// Read straight from PlayerPrefs each time; 0 before anything was stored.
    /// </summary>
    public int playPoints
    {
        get
        {
            return PlayerPrefs.GetInt("PlayPoints");
        }
        set
        {
            // Writes in other modes are dropped silently.
            if (playmode == PlayMode.adventure)
            {
                PlayerPrefs.SetInt("PlayPoints", value);
            }
        }
    }

    public PlayerState()
    {
        singleton = this;
    }

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public void ResetPlayerState()
    {
        lives = kRestartLives;
        stars = 0;
        score = 0;
        playerName = "";
    }

    public void AddLapRecord(float record, string name)
    {
        // The record and its holder are stored under separate keys for the current level.
        PlayerPrefs.SetFloat("LapRecords " + currentLevel, record);
        PlayerPrefs.SetString("LapRecords Name " + currentLevel, name);
    }

    /// <summary>
    /// Sentinel returned when no record was stored.
    /// </summary>
    const float kMaxLapRecord = 10000f;

    public float GetLapRecord()
    {
        return PlayerPrefs.GetFloat("LapRecords " + currentLevel, kMaxLapRecord);
    }

    public bool DoesLapRecordExist()
    {
        // Treats anything below 9990 as a real time, so the 10000 default reads as no record.
        return PlayerPrefs.GetFloat("LapRecords " + currentLevel, kMaxLapRecord) < kMaxLapRecord - 10f;
    }

    public string GetLapRecordName()
    {
        return PlayerPrefs.GetString("LapRecords Name " + currentLevel);
    }

    public void AddPlayedLevel(int level)
    {
        // Practice or other modes never mark a level as played.
        if (playmode == PlayMode.adventure)
        {
            PlayerPrefs.SetInt("PlayedLevels " + level, 1);
        }
    }

    public bool IsLevelPlayed(int level)
    {
        return (PlayerPrefs.GetInt("PlayedLevels " + level, 0) != 0);
    }

    public Level.World GetCurrentWorld()
    {
        // Without a SequenceController in the scene the world comes from the level's own info;
        // with one, from the map.
        if (FindObjectOfType(typeof(SequenceController)) == null)
        {
            return LevelInfo.singleton.world;
        }
        return MapInfo.GetWorld();
    }

    /// <summary>
    /// Unlocks by chapter reached: practice at 1, travel at 5, hardcore at 10 (the constant's
    /// value), the latter two also requiring Application.isPanther.
    /// </summary>
    public bool HasPracticeMode()
    {
        return (MapInfo.LastUnlockedChapter() >= 1);
    }

    public bool HasTravelMode()
    {
        return (MapInfo.LastUnlockedChapter() >= 5 && Application.isPanther);
    }

    public bool HasHardcore()
    {
        return (MapInfo.LastUnlockedChapter() >= kMinimumPracticePlayPoints && Application.isPanther);
    }
}
