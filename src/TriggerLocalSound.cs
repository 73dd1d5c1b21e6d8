/*
 * Enables bush footstep sounds on both of the global character's feet when a moving
 * ThirdPersonCharacter enters this trigger. Any ThirdPersonCharacter leaving turns them off.
 */
using UnityEngine;

//觸發腳步聲在草堆中 
public class TriggerLocalSound : MonoBehaviourHelper
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject)
        {
            ThirdPersonCharacter c = other.gameObject.GetComponent<ThirdPersonCharacter>();
            // Speed is checked only on entry. A character that enters standing still leaves the
            // sound off until it exits and re-enters moving.
            if (c && c.MoveSpeed > 0.001f)
            {
                GlobalGameCharacter.FootstepL.BushSoundEnable = true;
                GlobalGameCharacter.FootstepR.BushSoundEnable = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject && other.gameObject.GetComponent<ThirdPersonCharacter>())
        {
            GlobalGameCharacter.FootstepL.BushSoundEnable = false;
            GlobalGameCharacter.FootstepR.BushSoundEnable = false;
        }
    }
}
