/*
 * First-stage ending. InitEnding runs the base setup, turns the camera to the ending target and
 * back, and starts the door light fade-in a second later. PlayEnding plays the appear sound after
 * 0.22 s at volume 0.4 and shows the event girl and her mask, with the animator's Forward value
 * set to 0.6. It destroys the girl 1.5 s later and fades this object's light before the base
 * ending runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stage1EndingBehaviour : EndingBehaviour {

    public GameObject EventGirlMask;

    public override void InitEnding()
    {
        base.InitEnding();
        Invoke("LightOnDoor0", 1.0f);
        GlobalCamera.LookAtObjectAndComeback(EndingCameraTarget, 0.5f, 4.2f);
    }
    public override void PlayEnding(int NextStageID)
    {
        AudioSource audio = GetComponent<AudioSource>();
        audio.clip = GlobalAudioManager.GetSFX("Appear1");
        audio.pitch = 1.0f;
        audio.volume = 0.4f;
        audio.PlayDelayed(0.22f);
        EventGirl.SetActive(true);
        EventGirlMask.SetActive(true);
        EventGirl.GetComponent<Animator>().SetFloat("Forward", 0.6f);
        // The event girl is visible only for these 1.5 s; DestroyImmediate removes her outright,
        // so nothing may use EventGirl afterwards.
        Invoke("DestroyEventGirl", 1.5f);
        StartCoroutine(GameUtility.GraduallyDisappearOneLightInChildrenNocheck(this.gameObject, 0.5f));
        base.PlayEnding(NextStageID);
    }

    private void LightOnDoor0()
    {
        StartCoroutine(GameUtility.GraduallyAppearOneLightInChildren(this.gameObject, 2.0f, 4.2f));
    }

    private void DestroyEventGirl()
    {
        DestroyImmediate(EventGirl);
    }

}
