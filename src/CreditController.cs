/*
 * Plays the end-of-game credits: it resets saved progress, records that the ending was cleared,
 * fades the screen out and fades out the ending music. After FirstDelay it shows the CanvasGroups
 * in texts one at a time. Each text's tween calls NextCredit when it completes, and NextCredit
 * advances currIdx and starts the next tween, so the texts run strictly in order. After the last
 * text and ResetDelay more seconds, End fades the screen back in, silences the credits audio and
 * loads scene 0.
 */
using UnityEngine;

public class CreditController : MonoBehaviourHelper
{
    public CanvasGroup[] texts;
    public ScreenFader fader;
    public float FirstDelay = 2f;
    public float ResetDelay = 40f;
    private int currIdx;

    void Start()
    {
        if (GameData.Instance)
        {
            GameData.Instance.ResetProgress();
            GameData.Instance.SaveEndingClear();
        }

        fader.FadeOut();

        GameObject music = GameObject.Find("EndingMusic");
        if (music)
        {
            music.GetComponent<MusicPlayerEnding>().StopGradually();
        }

        Invoke("ActivateCredit", FirstDelay);
        Invoke("ActivateLastReview", 10f);
    }

    void Update()
    {
    }

    void ActivateLastReview()
    {
        GlobalRate.Show();
    }

    void ActivateCredit()
    {
        if(!GetComponent<AudioSource>().isPlaying)
            GetComponent<AudioSource>().Play();

        GameObject obj = texts[currIdx].gameObject;

        LeanTween.value(obj, (float value) => 
        {
            // The alpha runs higher than the tween value. At value 0.5 it is 0.5 + 0.479, about
            // 0.98, and at value 1 it is about 1.84.
            float alpha = value + Mathf.Abs(Mathf.Sin(value));
            texts[currIdx].alpha = alpha;
        }, 0f, 1f, 6f).setLoopPingPong(1).setEase(LeanTweenType.easeOutCubic).setOnComplete(NextCredit);
    }

    void NextCredit()
    {
        currIdx++;
        // Past the last text no further tween starts; only End is scheduled.
        if (currIdx >= texts.Length)
        {
            Invoke("End", ResetDelay);
            return;
        }

        ActivateCredit();
    }

    void End()
    {
        fader.gameObject.SetActive(true);
        fader.FadeIn();
        LeanTween.value(gameObject, (float a) => 
        {
            GetComponent<AudioSource>().volume = a;
        }, 1, 0, 5).setOnComplete(() =>
        {
            GameObject music = GameObject.Find("EndingMusic");
            if (music)
            {
                // The ending music object survives scene loads, so it is removed here before
                // returning to scene 0.
                DestroyImmediate(music);
            }
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        });
    }


}
