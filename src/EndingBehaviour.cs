/*
 * Base ending for a stage. InitEnding arms the ground's ending, pauses input and lowers the
 * volume. Once armed, the player entering the trigger runs PlayEnding with the next map ID, and
 * PlayEnding sets StageFinished so the trigger cannot fire again.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(BoxCollider))]

public class EndingBehaviour : MonoBehaviourHelper
{
    public GameObject EventGirl;
    public EventGround GroundOwner;
    public GameObject EndingCameraTarget;
    public GameObject[] Hidables;

    public void HideObjects()
    {
        foreach (GameObject Hidable in Hidables)
        {
            if (Hidable)
            {
                Hidable.SetActive(false);
            }
        }
    }

    public virtual void InitEnding()
    {
        GroundOwner.IsEndingReady = true;
        GlobalGameCharacter.StopInputAndResetIn(2.5f);
        float VolumeDown = 0.3f;
        GlobalAudioManager.ToggleVolumeDown(VolumeDown);
    }

    public virtual void PlayEnding(int NextStageID)
    {
        HideObjects();
        GroundOwner.StageFinished = true;
        GlobalGameState.SetNextStage(NextStageID, 3.4f);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player" && GroundOwner.IsEndingReady && !GroundOwner.StageFinished)
        {
            // Stages run in order: map 3 leads to stage 4, loaded 3.4 seconds later.
            int NextStageID = GroundOwner.MapID + 1;
            PlayEnding(NextStageID);
        }
    }

}
