using UnityEngine;

/// <summary>
/// A flat box on the ground around a stage; height is ignored.
/// </summary>
public struct PlaceBound
{
    public Vector3 min;
    public Vector3 max;

    public bool IsInside(Vector3 position)
    {
        return position.x >= min.x && position.x <= max.x && position.z >= min.z && position.z <= max.z;
    }
}
