/*
 * A door in an ordered puzzle: it opens only when every door with a lower ID in
 * GroundOwner.Openables is open. A wrong choice closes all open doors and reshuffles IDs, hint
 * numbers and the Openables order, so after each reshuffle index and ID match again for
 * CheckWillOpen. Opening ID 5 starts the ending.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighwayDoor : OpenableObject
{
    public int ID;
    public EventGround GroundOwner;
    public ParticleSystem groundParticle;
    public GameObject NumberGO;
    public Highway PuzzleSystem;
   
    // Use this for initialization
    void Start ()
    {
        Anim = GetComponent<Animator>();
        ObjectSFX = GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    bool CheckWillOpen()
    {
        // This relies on Openables[i] holding the door whose ID is i.
        if (ID == 0) return true;
        for (int i = 0; i < ID; i++)
        {
            if (!GroundOwner.Openables[i].IsOpen)
            {
                return false;
            }
        }
        return true;
    }

    public void DeactivateNumberHint()
    {
        NumberGO.SetActive(false);
    }

    void OpenDoor()
    {
        Anim.SetBool("Open", true);
        transform.GetComponentInChildren<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
    }

    void CloseDoors()
    {
        for (int i = 0; i < GroundOwner.Openables.Length; i++)
        {
            if (GroundOwner.Openables[i].IsOpen)
            {
                var Door = GroundOwner.Openables[i] as HighwayDoor;
                Door.Close();
            }
        }

        ReorderDoors();

        

    }

    void ResetDoorHint(int id)
    {
        DestroyImmediate(NumberGO);
        // The old hint is replaced by an instance of HintObjects[id], placed on the door's parent
        // at a fixed local pose.
        NumberGO = Instantiate(PuzzleSystem.HintObjects[id]);
        NumberGO.transform.parent = this.transform.parent;
        NumberGO.transform.localPosition = new Vector3(0.053f, 0.768f, -0.022f);
        NumberGO.transform.localScale = new Vector3(15, 24.59f, 1);
        NumberGO.transform.localRotation = Quaternion.Euler(0, 176.636f, 0);

        
    }

    void ReorderDoors()
    {
        int DoorCount = GroundOwner.Openables.Length;

        List<int> NPool = new List<int>();

        for (int i = 0; i < DoorCount; ++i) NPool.Add(i);
                  
        int[] ShuffleID = new int[DoorCount];
        for (int i = 0; i < DoorCount; ++i )
        {
            // Draws without replacement from the remaining pool, giving a random permutation;
            // Random.Range excludes its upper bound, so pick stays inside NPool.
            int pick = Random.Range(0, DoorCount - i);
            ShuffleID[i] = NPool[pick];
            NPool.RemoveAt(pick);            
        }

        HighwayDoor[] Doors = new HighwayDoor[DoorCount];

        // The copy keeps the old order while Openables is rewritten in place below.
        System.Array.Copy(GroundOwner.Openables, Doors, DoorCount);

        for (int i = 0; i < DoorCount; i++)
        {
            int TargetDoor = ShuffleID[i];
            Doors[i].ID = TargetDoor;
            // Door i takes the new ID and moves to that slot, so the array ends up ordered by ID.
            GroundOwner.Openables[TargetDoor] = Doors[i];

            var Door = GroundOwner.Openables[TargetDoor] as HighwayDoor;
            Door.ResetDoorHint(TargetDoor);
        }
    }

    public override void TryOpen()
    {

        ObjectSFX.clip = GlobalAudioManager.GetSFX("door_handle");
        ObjectSFX.pitch = 1f;
        // Timing: the handle sound plays at 0.333 s, the door opens or the doors close at 0.663 s,
        // and the open sound plays at 1.023 s.
        float DelayHandle = 0.333f;
        ObjectSFX.PlayDelayed(DelayHandle);

        float DelayBase = 0.33f + DelayHandle;

        if (CheckWillOpen())
        {
            // IsOpen is set at once, before the animation, so checks by other doors see it right
            // away.
            IsOpen = true;
            Invoke("PlayOpenSound", DelayBase + 0.36f);
            Invoke("OpenDoor", DelayBase);

            if (ID == 5)
            {
                GroundOwner.EndingObj.InitEnding();
            }
        }
        else
        {
            Invoke("CloseDoors", DelayBase);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
            PlayerInFront = true;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name == "Player")
            PlayerInFront = false;
    }

    public void PlayOpenSound()
    {
        ObjectSFX.clip = GlobalAudioManager.GetSFX("door_open_1");
        ObjectSFX.pitch = 1f;
        ObjectSFX.Play();
    }

    public void PlayCloseSound()
    {
        ObjectSFX.clip = GlobalAudioManager.GetSFX("Door_ClosingAutomatic");
        ObjectSFX.pitch = 1f;
        ObjectSFX.Play();
    }
    public void Close ()
    {
        PlayCloseSound();
        Anim.SetBool("Open", false);
        transform.GetComponentInChildren<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        IsOpen = false;
    }
}
