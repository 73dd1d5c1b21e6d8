/*
 * Shows up to three hint images in turn on a RawImage, fading each in and fading it out once its
 * key is pressed. The first appears after the level has run Max0WaitTime seconds. Each later one
 * is scheduled four seconds after the previous key press, if UI_Pngs has that many entries. Per
 * hint, a showed flag marks it scheduled and a disappearing flag marks its fade-out begun. A
 * showingDone flag, set when the fade-in completes, gates the key checks in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    //說明圖片
    public Texture[] UI_Pngs;
    //等待秒數
    public float Max0WaitTime;
    //是否按過按鍵
    private bool Pressed0, Pressed1, Pressed2;
    //按鍵
    public KeyCode key0, key1,key2;
    //如果按鍵按過會延遲消失的秒數
    public float DelayWaitingKeyTime;

    //UI是否完成動畫
    private bool showed00, showed01, showed02;
    //UI是否開始消失動畫
    private bool disappearing00, disappearing01, disappearing02;
    //UI是否完成消失動畫
    private bool showingDone00, showingDone01, showingDone02;

    private RawImage ImageComp;
    private Coroutine coroutine;

    //起始化
    void Start()
    {
        ImageComp = GetComponent<RawImage>();
    }

    void Update()
    {
        // A key counts only while its hint is fully shown.
        if (showingDone00 && Input.GetKeyDown(key0))
        {
            Pressed0 = true;
        }
        if (showingDone01 && Input.GetKeyDown(key1))
        {
            Pressed1 = true;
        }
        if (showingDone02 && Input.GetKeyDown(key2))
        {
            Pressed2 = true;
        }
        CheckTutorialActivation();
    }
    
    void CheckTutorialActivation()
    {
        if (!showed00 && Time.timeSinceLevelLoad > Max0WaitTime)
        {
            Show01();
            showed00 = true;
        }

        if (showingDone00 && !disappearing00 && Pressed0)
        {
            Disappear();
            disappearing00 = true;
        }

        // If the key is pressed at time t, the fade-out runs from t to t + 2 and the next hint
        // starts fading in from alpha 0 at t + 4.
        if (Pressed0 && UI_Pngs.Length > 1 && !showed01)
        {
            Invoke("Show02", 4.0f);
            showed01 = true;
        }

        if (showingDone01 && !disappearing01 && Pressed1)
        {
            Disappear();
            disappearing01 = true;
        }

        if (Pressed1 && UI_Pngs.Length > 2 && !showed02)
        {
            Invoke("Show03", 4.0f);
            showed02 = true;
        }

        if (showingDone02 && !disappearing02 && Pressed2)
        {
            Disappear();
            disappearing02 = true;
        }
    }

    void SetAlpha(float a)
    {
        Color c = ImageComp.color;
        c.a = a;
        ImageComp.color = c;
    }

    void Show01()
    {
        ImageComp.texture = UI_Pngs[0];

        LeanTween.cancel(gameObject);
        // The fade starts from the current alpha. Cancelling first stops any running fade on this
        // object, so two tweens never drive alpha together.
        LeanTween.value(gameObject, SetAlpha, ImageComp.color.a, 1.0f, 1.0f).setOnComplete(() =>
        {
            showingDone00 = true;
        });
    }

    void Show02()
    {
        ImageComp.texture = UI_Pngs[1];
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, SetAlpha, ImageComp.color.a, 1.0f, 1.0f).setOnComplete(() =>
        {
            showingDone01 = true;
        });
    }

    void Show03()
    {
        ImageComp.texture = UI_Pngs[2];
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, SetAlpha, ImageComp.color.a, 1.0f, 1.0f).setOnComplete(() =>
        {
            showingDone02 = true;
        });
    }

    void Disappear()
    {
        LeanTween.cancel(gameObject);
        // Has no completion callback. Alpha simply reaches 0 after 2 s unless a later Show cancels
        // it.
        LeanTween.value(gameObject, SetAlpha, ImageComp.color.a, 0.0f, 2.0f);
    }
}
