/// <summary>
/// Play modes; PlayerState starts in none.
/// </summary>
public enum PlayMode
{
    none,
    adventure,
    practice,
    travel,
    hardcore
}
