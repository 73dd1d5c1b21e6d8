/*
 * Runs a stage ending. On init it fades in one child light, unless the ground owner reports the
 * ending is ready. On play it sounds an effect, shows the event girl and her mask, fades the light
 * out, runs the base ending, and later removes the girl and shows the rating.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConstructionEnding : EndingBehaviour
{
    public GameObject EventGirlMask;
    public override void InitEnding()
    {
        if (!GroundOwner.IsEndingReady)
        {
            base.InitEnding();
            // The fade-in is scheduled 0.05 s after the base initialisation instead of starting at
            // once.
            Invoke("LightOnDoor0", 0.05f);
        }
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
        EventGirl.GetComponent<Animator>().SetFloat("Forward", 0.5f);
        // The girl is destroyed 2 s into the ending and the rating appears at 5 s.
        Invoke("DestroyEventGirl", 2f);
        StartCoroutine(GameUtility.GraduallyDisappearOneLightInChildrenNocheck(gameObject, 0.5f));
        base.PlayEnding(NextStageID);
        Invoke("ShowRate", 5f);
    }
    private void LightOnDoor0()
    {
        StartCoroutine(GameUtility.GraduallyAppearOneLightInChildren(gameObject, 3f, 3.2f));
    }
    private void DestroyEventGirl()
    {
        DestroyImmediate(EventGirl);
    }
    private void ShowRate()
    {
        GlobalRate.Show();
    }
}
