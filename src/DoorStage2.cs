/*
 * Chained door that opens only when every Openables entry before its ID is open; a failed try
 * closes every open door instead. TryOpen plays the handle sound at 0.1 s, then either the open
 * sound at 0.4 s and the animation at 0.8 s, or the close-all at 0.7 s. Both door sounds play at
 * pitch 1.4, and opening the door with ID 5 starts the ground's ending.
 */
using UnityEngine;

public class DoorStage2 : OpenableObject {

    public int ID;
    public EventGround GroundOwner;

    // Use this for initialization
    void Start()
    {
        Anim = GetComponent<Animator>();
        ObjectSFX = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private bool CheckWillOpen()
    {

        if (ID == 0)
        {
            return true;
        }
        // IDs must match array positions; for ID 2, Openables[0] and [1] must both be open.
        for (int i = 0; i < ID; i++)
        {
            if (!GroundOwner.Openables[i].IsOpen)
            {
                return false;
            }
        }
        return true;
    }

    private void OpenDoor()
    {
        Anim.SetBool("Open", true);
    }

    private void CloseDoors()
    {
        for (int i = 0; i < GroundOwner.Openables.Length; i++)
        {

            if (GroundOwner.Openables[i].IsOpen)
            {
                // Every open entry must be a DoorStage2, since the as cast yields null for any
                // other type.
                DoorStage2 OpenedDoor = GroundOwner.Openables[i] as DoorStage2;
                OpenedDoor.Close();
            }
        }
    }

    public override void TryOpen()
    {
        ObjectSFX.clip = GlobalAudioManager.GetSFX("door_handle");
        ObjectSFX.pitch = 1.0f;
        float SoundDelay = 0.1f;
        float OpenDelay = 0.3f + SoundDelay;
        ObjectSFX.PlayDelayed(SoundDelay);
        if (CheckWillOpen())
        {
            // Set immediately, before the delayed animation, so the next door in the chain can
            // open right away.
            IsOpen = true;
            Invoke("PlayOpenSound", OpenDelay);
            Invoke("OpenDoor", OpenDelay + 0.4f);
            if (ID == 5)
            {
                GroundOwner.EndingObj.InitEnding();
            }
        }
        else
        {
            Invoke("CloseDoors", OpenDelay + 0.3f);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            PlayerInFront = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.name == "Player")
        {
            PlayerInFront = false;
        }
    }

    public void PlayOpenSound()
    {
        ObjectSFX.clip = GlobalAudioManager.GetSFX("Door_OpeningAutomatic");
        ObjectSFX.pitch = 1.4f;
        ObjectSFX.Play();
    }

    public void PlayCloseSound()
    {
        ObjectSFX.clip = GlobalAudioManager.GetSFX("Door_ClosingAutomatic");
        ObjectSFX.pitch = 1.4f;
        ObjectSFX.Play();
    }

    public void Close()
    {
        PlayCloseSound();
        Anim.SetBool("Open", false);
        IsOpen = false;
    }
}
