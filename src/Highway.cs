/*
 * Slides a set of doors along the z axis while the player stands in this trigger. The slide is
 * driven by the character's HighwayTriggerValue and limited to MovementXLow..MovementXHigh. The
 * doors' ground particles and this object's sound run only while that input is non-zero.
 */
using UnityEngine;

public class Highway : MonoBehaviourHelper {
    public EventGround GroundOwner;

    private ThirdPersonUserControl CharacterControl;

    public GameObject[] HintObjects;

    /// <summary>
    /// Total offset applied so far, kept within the low and high limits.
    /// </summary>
    private float MovementX;
    public float MovementXLow;
    public float MovementXHigh;

    [HideInInspector]
    public AudioSource SoundFX;

    void Start()
    {
        CharacterControl = GlobalGameCharacter.GetComponent<ThirdPersonUserControl>();
        SoundFX = GetComponent<AudioSource>();
        
    }

    void ActivateDoors()
    {
        foreach (var Open in GroundOwner.Openables)
        {
            var Door = Open as HighwayDoor;
            if (Door.groundParticle != null && !Door.groundParticle.isPlaying)
            {
                Door.groundParticle.Play();
            }
        }
        if (!SoundFX.isPlaying)
        {
            SoundFX.Play();
        }
    }

    void DeactivateDoors()
    {
        foreach (var Open in GroundOwner.Openables)
        {
            var Door = Open as HighwayDoor;
            if (Door.groundParticle != null && Door.groundParticle.isPlaying)
            {
                Door.groundParticle.Stop();
            }
        }
        SoundFX.Stop();
    }
    void Update ()
    {
        if (CharacterControl.InHighwayTrigger)
        {
            // The input is scaled by 0.125 and applied per Update call, not per second.
            float CalculatedVal = (CharacterControl.HighwayTriggerValue * 0.125f);
            MovementX += CalculatedVal;

            if(CalculatedVal.Equals(0))
            {
                DeactivateDoors();
            }
            else
            {
                ActivateDoors();
            }

            // On overshoot the step is cut back so the total lands exactly on the limit. For
            // example, with High 2, total 1.9 and step 0.25, the total would be 2.15, so the step
            // becomes 0.1 and the total 2.
            if (MovementX >= MovementXHigh)
            {
                CalculatedVal -= MovementX - MovementXHigh;
                MovementX = MovementXHigh;
            }
            else if(MovementX <= MovementXLow)
            {
                CalculatedVal -= MovementX - MovementXLow;
                MovementX = MovementXLow;
            }

            foreach(var openable in GroundOwner.Openables)
            {
                // Each door's parent is moved, so the door and anything parented beside it, such
                // as its number hint, move together.
                openable.gameObject.transform.parent.position += new Vector3(0, 0, CalculatedVal);
            }
        }
        else
        {
            DeactivateDoors();
        }
	}

    void OnTriggerEnter(Collider other)
    {
        // The player is recognised by collider name only.
        if (other.name == "Player")
        {
            CharacterControl.InHighwayTrigger = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name == "Player")
        {
            CharacterControl.InHighwayTrigger = false;
        }
    }

    public void Move(float amount)
    {
        
    }
}
