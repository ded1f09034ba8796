/// <summary>
/// Holds only a nested enum choosing practice or adventure.
/// </summary>
public struct MapScreenState
{
    public enum Mode
    {
        practice,
        adventure
    }
}
