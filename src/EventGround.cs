using UnityEngine;

/// <summary>
/// One stage of the forest: its kind, its map ID, its ending and the objects the hero can use in it.
/// </summary>
public class EventGround : MonoBehaviour
{
    public enum State
    {
        Main,
        Flashback,
        RainPuzzle
    }

    public State EventGroundState;
    // Index of this stage in EventData.EventInfos.
    public int MapID;
    [HideInInspector]
    public bool IsEndingReady;
    [HideInInspector]
    public bool StageFinished;
    public EndingBehaviour EndingObj;
    public OpenableObject[] Openables;
    public InteractiveObject[] Interactibles;
    public CarriableObject[] Carriables;
    // Where the ghost rests, and what she looks at while resting or pointing.
    public Transform TriggerLocation;
    public Transform GhostRestLookAtPosition;
    public Transform GhostLookAtPosition;
}
