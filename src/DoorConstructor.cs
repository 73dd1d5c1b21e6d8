/*
 * Door that plays a handle sound on every open attempt but opens only when WillOpen is set, which
 * Start clears. A successful attempt marks it open at once and starts the ground's ending. The
 * animator then opens it, with its sound, after a delay.
 */
using UnityEngine;

public class DoorConstructor : OpenableObject
{
    public EventGround GroundOwner;
    private bool IsPlayingBGM;

    void Start()
    {
        ObjectSFX = GetComponent<AudioSource>();
        Anim = GetComponent<Animator>();
        WillOpen = false;
    }

    bool CheckWillOpen()
    {
        return WillOpen;
    }

    void OpenDoor()
    {
        Anim.SetBool("Open", true);
    }

    public override void TryOpen()
    {
        
        ObjectSFX.clip = GlobalAudioManager.GetSFX("door_handle");
        ObjectSFX.pitch = 1.0f;
        float PreDelayToOpen = 0.3f;
        ObjectSFX.PlayDelayed(PreDelayToOpen);
        
        if (CheckWillOpen())
        {
            IsOpen = true;
            // The open sound and animation start 0.3 + 0.33 + 0.33 = 0.96 seconds after the
            // attempt, after the handle sound begins at 0.3.
            float PreDelayForOpen = 0.33f + PreDelayToOpen;
            Invoke("PlayOpenSound", PreDelayForOpen + 0.330f);
            Invoke("OpenDoor", PreDelayForOpen + 0.330f);
            GroundOwner.EndingObj.InitEnding();
        }
    }

    void LightOnDoor0()
    {
        StartCoroutine(GameUtility.GraduallyAppearOneLightInChildren(GroundOwner.Openables[0].gameObject, 0.75f, 4.2f));
    }



    void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            PlayerInFront = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name == "Player")
        {
            PlayerInFront = false;
        }
    }

    public void PlayOpenSound()
    {
        ObjectSFX.clip = GlobalAudioManager.GetSFX("door_open_1");
        ObjectSFX.pitch = 1.0f;
        ObjectSFX.Play();
    }

    public void PlayCloseSound()
    {
        ObjectSFX.clip = GlobalAudioManager.GetSFX("Door_ClosingAutomatic");
        ObjectSFX.pitch = 1.0f;
        ObjectSFX.Play();
    }

    /// <summary>
    /// Close runs without any WillOpen check and resets IsOpen.
    /// </summary>
    public void Close()
    {
        PlayCloseSound();
        Anim.SetBool("Open", false);
        IsOpen = false;
    }

}
