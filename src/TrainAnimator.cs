/*
 * Slides this object along Z to EndposZ with an ease-out. Only when that tween completes does the
 * completion callback move doorObject on Y to EndposY, so the door opens after the train stops.
 */
using UnityEngine;

public class TrainAnimator : MonoBehaviour
{
    public float EndposZ;
    public float EndposY;
    public float duration;
    public float durationDoor;
    public GameObject doorObject;

    // Start is called before the first frame update
    void Start()
    {
        LeanTween.moveZ(gameObject, EndposZ, duration).setEase(LeanTweenType.easeOutCubic).setOnComplete(OpenTrainDoor);
    }

    void OpenTrainDoor() 
    {
        LeanTween.moveY(doorObject, EndposY, durationDoor).setEase(LeanTweenType.easeInOutQuad);
    }

    void Update()
    {
        
    }
}
