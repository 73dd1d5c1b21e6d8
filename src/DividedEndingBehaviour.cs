/*
 * Ending that fades the door lights in shortly after it is armed. When the player arrives it plays
 * a warp sound, shows a girl figure for two seconds, fades a light out, then runs the shared
 * ending steps.
 */
using UnityEngine;

public class DividedEndingBehaviour : EndingBehaviour
{
    public GameObject EventGirlMask;

    public override void InitEnding()
    {
        // The base call sets IsEndingReady, so later calls skip both the setup and the light fade.
        if (!GroundOwner.IsEndingReady)
        {
            base.InitEnding();
            Invoke("LightOnDoor0", 0.05f);
        }
    }

    public override void PlayEnding(int NextStageID)
    {
        AudioSource WarpSound = GetComponent<AudioSource>();
        WarpSound.clip = GlobalAudioManager.GetSFX("Appear1");
        WarpSound.pitch = 1;
        WarpSound.volume = 0.4f;
        WarpSound.PlayDelayed(0.22f);

        EventGirl.SetActive(true);
        EventGirlMask.SetActive(true);
        EventGirl.GetComponent<Animator>().SetFloat("Forward", 0.5f);
        Invoke("DestroyEventGirl", 2.0f);

        StartCoroutine(GameUtility.GraduallyDisappearOneLightInChildrenNocheck(gameObject,0.5f));
        base.PlayEnding(NextStageID);
    }

    void LightOnDoor0()
    {
        StartCoroutine(GameUtility.GraduallyAppearOneLightInChildren(gameObject, 3.0f, 4.20f));
    }

    void DestroyEventGirl()
    {
        DestroyImmediate(EventGirl);
    }
    
}
