/// <summary>
/// Enumerates four ball states: hard, sticky, lying still, in air.
/// </summary>
public enum BallState
{
    Hard,
    Sticky,
    LyingStill,
    InAir
}
