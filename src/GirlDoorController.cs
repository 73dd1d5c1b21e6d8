/*
 * Door opened in steps driven from MenDoorController: each Open0x call plays that step's clip, and
 * Open02 and Open03 also mark Mind3 and Mind2 ready. WillOpen is cleared at start, and the trigger
 * handlers only record whether an object named Player is in front.
 */
using UnityEngine;

public class GirlDoorController : OpenableObject {
    [HideInInspector]
    public bool IsReadyForEvent;
    public GameObject CameraTarget;

    bool StageFinished = false;

    public AudioClip door0;
    public AudioClip door1;
    public AudioClip door2;

    public CarriableMind Mind2;
    public CarriableMind Mind3;

    // Use this for initialization
    void Start () {
        ObjectSFX = GetComponent<AudioSource>();
        WillOpen = false;
    }
	
	// Update is called once per frame
	void Update () {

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

    public void Open01()
    {
        ObjectSFX.clip = door0;
        ObjectSFX.Play();
    }
    public void Open02()
    {
        Mind3.Ready = true;
        ObjectSFX.clip = door1;
        ObjectSFX.Play();
    }
    public void Open03()
    {
        Mind2.Ready = true;
        ObjectSFX.clip = door2;
        ObjectSFX.Play();
    }
}
