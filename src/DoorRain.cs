/*
 * One door of a chain held in the owning ground's Openables. It opens only when every entry before
 * its ID is open and no thunder gust is under way. TryOpen plays the handle sound, then after a
 * fixed delay either opens this door or closes every open door in the chain, so a wrong try undoes
 * all progress. Opening the door with ID 5 starts the ground's ending, and RainPuzzleSystem can
 * also blow these doors shut during a lightning strike.
 */
using UnityEngine;

public class DoorRain : OpenableObject {

    public int ID;
    public EventGround GroundOwner;
    public RainPuzzleSystem PuzzleSystem;

    // Use this for initialization
    void Start ()
    {
        Anim = GetComponent<Animator>();
       
    }
	
	// Update is called once per frame
	void Update ()
    {
        ObjectSFX = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Openables is indexed by position, so a door's ID must equal its array index; for ID 3,
    /// Openables[0], [1] and [2] must all be open.
    /// </summary>
    private bool CheckWillOpen()
    {
        if (PuzzleSystem.ThunderCame)
        {
            return false;
        }
        if (ID == 0)
        {
            return true;
        }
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
                // Every open entry must be a DoorRain, since the as cast yields null for any other
                // type.
                DoorRain OpenedDoor = GroundOwner.Openables[i] as DoorRain;
                OpenedDoor.Close();  
            }
        }
    }

    public override void TryOpen()
    {
        ObjectSFX.clip = GlobalAudioManager.GetSFX("door_handle");
        ObjectSFX.pitch = 1.0f;
        float SoundDelay = 0.2f;
        ObjectSFX.PlayDelayed(SoundDelay);
        // 0.35 + 0.2 gives 0.55 s, so the open sound and animation come after the handle sound.
        float OpenDelay = 0.35f + SoundDelay;
        if (CheckWillOpen())
        {
            // Set at once rather than when the animation plays, so the next door's check already
            // sees this one open.
            IsOpen = true;
            Invoke("PlayOpenSound", OpenDelay);
            Invoke("OpenDoor", OpenDelay);
            if (ID == 5)
            {
                GroundOwner.EndingObj.InitEnding();
            }
        }
        else
        {
            Invoke("CloseDoors", OpenDelay);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
      if(other.name == "Player")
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

    public void Close()
    {
        PlayCloseSound();
        Anim.SetBool("Open", false);
        IsOpen = false;
    }
}
