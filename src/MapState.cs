/// <summary>
/// Whether a stage is still ahead or already beaten.
/// </summary>
public enum MapState
{
    BeforeEvent,
    Beated
}
