using UnityEngine;

/// <summary>
/// Holds the pools of ground tiles the forest is laid with.
/// </summary>
public class GroundGenerator : MonoBehaviour
{
    public GroundPool GeneralPool;
}
