using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the Image on this object: FadeIn covers the screen, FadeOut uncovers it and then turns
/// the object off.
/// </summary>
[RequireComponent(typeof(Image))]
public class ScreenFader : MonoBehaviour
{
    public float FadeDuration = 2.5f;
    Coroutine fading;

    public void FadeIn()
    {
        StartFade(0f, 1f, false);
    }

    public void FadeOut()
    {
        StartFade(1f, 0f, true);
    }

    void StartFade(float from, float to, bool hideAtEnd)
    {
        // A coroutine needs its object on; a newer fade replaces the running one.
        gameObject.SetActive(true);
        if (fading != null)
        {
            StopCoroutine(fading);
        }
        fading = StartCoroutine(Fade(from, to, hideAtEnd));
    }

    IEnumerator Fade(float from, float to, bool hideAtEnd)
    {
        Image image = GetComponent<Image>();
        float time = 0f;
        SetAlpha(image, from);
        while (time < 1f)
        {
            yield return null;
            time += Time.deltaTime / FadeDuration;
            SetAlpha(image, Mathf.Lerp(from, to, time));
        }
        fading = null;
        if (hideAtEnd)
        {
            gameObject.SetActive(false);
        }
    }

    void SetAlpha(Image image, float alpha)
    {
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }
}
