using UnityEngine;

/// <summary>
/// Something the hero uses with the interaction key while standing in its trigger.
/// </summary>
public class InteractiveObject : MonoBehaviourHelper
{
    [HideInInspector]
    public bool PlayerInFront;
    // The hero turns toward this while interacting.
    public GameObject InteractionLookTarget;

    public virtual void Interact()
    {
    }
}
