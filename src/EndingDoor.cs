/*
 * Raises DoorObject to PosY or returns it to its starting height with the chosen ease. As an
 * IEndingAnimation, it runs OpenDoor or CloseDoor by name when a custom ending step requests it.
 */
using UnityEngine;
using UnityEngine.AI;

public class EndingDoor : MonoBehaviour, IEndingAnimation
{
    public GameObject DoorObject;
    public float PosY;
    float OriginalPosY;

    public float duration;
    public LeanTweenType animationType;

    // Start is called before the first frame update
    void Start()
    {
        OriginalPosY = DoorObject.transform.position.y;
    }

    public void OpenDoor() 
    {
        LeanTween.moveY(DoorObject, PosY, duration).setEase(animationType);
    }

    public void CloseDoor() 
    {
        LeanTween.moveY(DoorObject, OriginalPosY, duration).setEase(animationType);
        
    }


    void Update()
    {

    }

    public void AnimationOn(string AnimationName)
    {
        // The name must match a method of this class, such as OpenDoor or CloseDoor, because
        // Invoke looks the method up by name.
        Invoke(AnimationName, 0.05f);
    }
}
