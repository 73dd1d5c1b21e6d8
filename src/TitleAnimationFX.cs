/*
 * Starts a repeating ping-pong scale toward pos over 3 s. If enabled, it also ping-pongs the text
 * colour toward color over 6.6 s.
 */
using UnityEngine;

public class TitleAnimationFX : MonoBehaviour
{
    public Vector3 pos;
    public Color color;
    public bool colorAnimation;

    void Start()
    {
        LeanTween.scale(gameObject, pos, 3.0f).setLoopCount(0).setLoopPingPong();

        if(colorAnimation)
            LeanTween.textColor(gameObject.GetComponent<RectTransform>(), color, 6.6f).setLoopCount(0).setLoopPingPong();
    }

    void Update()
    {

    }
}
