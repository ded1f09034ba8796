/// <summary>
/// Per-level result: stars, bonus points, time left, completion time.
/// </summary>
public struct LevelHighScoreInfo
{
    public int stars;
    public int bonusPoints;
    public float timeLeft;
    public float completionTime;
}
