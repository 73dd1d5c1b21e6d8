using UnityEngine;

/// <summary>
/// Something the hero can pick up and carry.
/// </summary>
public class CarriableObject : MonoBehaviourHelper
{
    // The hero picks it up only from closer than this.
    public float CarryThreshold = 2.5f;

    public virtual void StartCarrying()
    {
    }

    public virtual void StopCarrying()
    {
    }
}
