/*
 * Ending for this stage. InitEnding does nothing once GroundOwner reports the ending ready.
 * Otherwise it lights the door, turns EndDoor, points the camera and hides every door's number
 * hint. PlayEnding shows the girl briefly, fades the light and opens the rate screen after five
 * seconds.
 */
using UnityEngine;

public class HighwayEnding : EndingBehaviour
{
    public GameObject EventGirlMask;
    public GameObject EndDoor;
    

    public override void InitEnding()
    {
        if (GroundOwner.IsEndingReady) return;
        base.InitEnding();
        LightOnDoor0();
        LeanTween.rotateY(EndDoor, 10, 2.5f).setEase(LeanTweenType.easeInSine);
        GlobalCamera.LookAtObjectAndComeback(EndingCameraTarget, 0.6f, 3.2f);

        foreach( var Open in GroundOwner.Openables)
        {
            // Each openable on this ground is treated as a HighwayDoor here.
            var Door = Open as HighwayDoor;
            Door.DeactivateNumberHint();
        }
    }

    public override void PlayEnding(int NextStageID)
    {
        var audioSource = GetComponent<AudioSource>();
        audioSource.clip = GlobalAudioManager.GetSFX("Appear1");
        audioSource.pitch = 1f;
        audioSource.volume = 0.4f;
        audioSource.PlayDelayed(0.22f);

        EventGirl.SetActive(true);
        EventGirlMask.SetActive(true);
        EventGirl.GetComponent<Animator>().SetFloat("Forward", 0.5f);
        // The girl object is destroyed 2 s after it appears.
        Invoke("DestroyEventGirl", 2f);

        StartCoroutine(GameUtility.GraduallyDisappearOneLightInChildrenNocheck(this.gameObject, 0.5f));

        base.PlayEnding(NextStageID);

        // Rate 화면 활성화.
        Invoke("ShowRate", 5f);
    }

    void LightOnDoor0()
    {
        StartCoroutine(GameUtility.GraduallyAppearOneLightInChildren(this.gameObject, 3f, 5f - 0.8f));
    }

    void DestroyEventGirl()
    {
        DestroyImmediate(EventGirl);
    }

    void ShowRate()
    {
        GlobalRate.Show();
    }
}
