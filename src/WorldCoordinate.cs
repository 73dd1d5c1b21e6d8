/// <summary>
/// A cell of the world grid (see EventData.MapStaticSize).
/// </summary>
[System.Serializable]
public struct WorldCoordinate
{
    public int x;
    public int z;

    public bool Equal(WorldCoordinate other)
    {
        return x == other.x && z == other.z;
    }
}
