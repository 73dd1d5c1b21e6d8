/*
 * Runs one door in an ordered sequence. Each door's ID is its index in GSLastPuzzle.Phase01Doors.
 * A door opens only when every door before it in that array is open; a wrong try closes every open
 * door in the array. Opening fades the memory card's _MultAlpha to 0, and closing fades it back to
 * 1. Opening the door whose ID equals Phase01LastDoorID calls Phase01Finish.
 */
using System.Collections;
using UnityEngine;

public class DoorFinalMirror : OpenableObject
{
    public int ID;
    public GameStateLastPuzzle GSLastPuzzle;
    public MeshRenderer MemoryCard;

    void Start()
    {
        Anim = GetComponent<Animator>();
        ObjectSFX = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }
    bool CheckWillOpen()
    {
        // The first door has no earlier doors to check. For ID 3, doors 0, 1 and 2 must all be
        // open.
        if (ID == 0) return true;
        for (int i = 0; i < ID; i++)
            if (!GSLastPuzzle.Phase01Doors[i].IsOpen) return false;
        return true;
    }
    public override void TryOpen()
    {
        ObjectSFX.clip = GlobalGameStateLastPuzzle.SFXDoorHandle;
        ObjectSFX.pitch = 1.0f;
        float time = 0.1f;
        ObjectSFX.PlayDelayed(time);
        if (CheckWillOpen())
        {
            IsOpen = true;
            // The open sound plays 0.2 s after TryOpen, which is 0.1 s after the handle sound
            // starts.
            float waitTime = .1f + time;
            Invoke("PlayOpenSound", waitTime);
            Anim.SetBool("Open", true);
            StartCoroutine(AnimateAlpha(0f));
            if (ID == GSLastPuzzle.Phase01LastDoorID)
                GSLastPuzzle.Phase01Finish();
        }
        else
        {
            // This door itself is not open, so only the doors already opened are reset.
            for (int i = 0; i < GSLastPuzzle.Phase01Doors.Length; i++)
            {
                if (GSLastPuzzle.Phase01Doors[i].IsOpen)
                {
                    DoorFinalMirror obj = GSLastPuzzle.Phase01Doors[i] as DoorFinalMirror;
                    obj.Close();
                }
            }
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
        ObjectSFX.clip = GlobalGameStateLastPuzzle.Door_OpeningAutomatic;
        ObjectSFX.pitch = 1.4f;
        ObjectSFX.Play();
    }
    public void PlayCloseSound()
    {
        ObjectSFX.clip = GlobalGameStateLastPuzzle.Door_ClosingAutomatic;
        ObjectSFX.pitch = 1.4f;
        ObjectSFX.Play();
    }
    public void Close()
    {
        PlayCloseSound();
        Anim.SetBool("Open", false);
        IsOpen = false;
        StartCoroutine(AnimateAlpha(1f));
    }
    IEnumerator AnimateAlpha(float targetAlpha)
    {
        const float damp = 3f;
        float starttime = 0;
        float currentAlpha = MemoryCard.material.GetFloat("_MultAlpha");
        // The factor grows by deltaTime times 3, so the fade lasts about a third of a second. The
        // last step's clamped Lerp lands exactly on targetAlpha.
        while (starttime < 1f)
        {
            starttime += Time.deltaTime * damp;
            MemoryCard.material.SetFloat("_MultAlpha", Mathf.Lerp(currentAlpha, targetAlpha, starttime));
            yield return null;
        }
    }

}
