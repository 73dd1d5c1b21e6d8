/*
 * Door that starts a mind-delivery sequence. When TryOpen succeeds it readies FirstMind and plays
 * its open animation, and Update then reveals the Minds group. Each mind carried into this
 * trigger, matched by the names MindSource1 to MindSource3, fades out and is destroyed while the
 * camera turns to the girl door. A second later the girl door is rotated to that step's angle and
 * the matching GirlDoorController step runs, which readies another mind. The MindSource1 step also
 * starts the ground's ending.
 */
using UnityEngine;
using System.Collections;
using System;

public class MenDoorController : OpenableObject {

    public GameObject GirlDoorTransform;
    public GameObject Minds;
    public CarriableMind FirstMind;
    public EventGround GroundOwner;
    GirlDoorController GirlDoor;

    // Use this for initialization
    void Start ()
    {
        ObjectSFX = GetComponent<AudioSource>();
        GirlDoor = GirlDoorTransform.GetComponentInParent<GirlDoorController>();
        Anim = GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The activeInHierarchy check makes this run once only while Minds' parents are active;
        // otherwise it repeats every frame.
        if(IsOpen && !Minds.activeInHierarchy)
        {
            StartCoroutine(GameUtility.GraduallyAppearAllLightsInChildren(Minds, 0.7f, 2.2f));
            Minds.SetActive(true);
            Invoke("StartHearBeat", 2.2f);
        }
	}

    private void DoorOpen()
    {
        Anim.SetBool("Open", true);
    }

    public override void TryOpen()
    {
        ObjectSFX.clip = GlobalAudioManager.GetSFX("door_handle");
        ObjectSFX.pitch = 1.0f;
        float SoundDelay = 0.375f;
        ObjectSFX.PlayDelayed(SoundDelay);
        // When WillOpen is false only the handle sound plays and the door stays shut.
        if (WillOpen)
        {
            IsOpen = true;
            FirstMind.Ready = true;
            // The animation starts at 0.1666 + 0.375 ≈ 0.54 s and the open sound at ≈ 1.04 s, half
            // a second later.
            Invoke("PlayOpenSound", 0.6666f + SoundDelay);
            Invoke("DoorOpen", 0.1666f + SoundDelay);
        }
    }

    private void PlayOpenSound()
    {
        ObjectSFX.clip = GlobalAudioManager.GetSFX("door_open_1");
        ObjectSFX.pitch = 1.0f;
        ObjectSFX.Play();
    }

    private void StartHearBeat()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            PlayerInFront = true;
        }
        // Runs for every entering collider, not just the player, which is how a carried mind is
        // detected.
        MindCheck(other);
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.name == "Player")
        {
            PlayerInFront = false;
        }
    }
    private void MindCheck(Collider other)
    {
        if (other.name == "MindSource1")
        {
            // The three branches differ only in camera timing and the step they invoke.
            StartCoroutine(GameUtility.GraduallyDisappearOneLightInChildren(other.gameObject, 0.5f));
            StartCoroutine(GraduallyDisappearOpacity(other.gameObject, 0.7f));
            GlobalCamera.LookAtObjectAndComeback(GirlDoor.CameraTarget, 0.5f, 3.6f);
            Invoke("OpenDoorStep01", 1.0f);
        }
        else if (other.name == "MindSource2")
        {
            StartCoroutine(GameUtility.GraduallyDisappearOneLightInChildren(other.gameObject, 0.5f));
            StartCoroutine(GraduallyDisappearOpacity(other.gameObject, 0.7f));
            GlobalCamera.LookAtObjectAndComeback(GirlDoor.CameraTarget, 0.5f, 2.6f);
            Invoke("OpenDoorStep02", 1.0f);
        }
        else if (other.name == "MindSource3")
        {
            StartCoroutine(GameUtility.GraduallyDisappearOneLightInChildren(other.gameObject, 0.5f));
            StartCoroutine(GraduallyDisappearOpacity(other.gameObject, 0.7f));
            GlobalCamera.LookAtObjectAndComeback(GirlDoor.CameraTarget, 0.9f, 2.6f);
            Invoke("OpenDoorStep03", 1.0f);
        }
    }
    void OpenDoorStep03()
    {
        Vector3 targetRotation = new Vector3(0,-15,0);
        LeanTween.rotateLocal(GirlDoorTransform, targetRotation, 0.7f).setEase(LeanTweenType.easeOutQuad);
        GirlDoor.Open03();
    }
    void OpenDoorStep02()
    {
        Vector3 targetRotation = new Vector3(0, -27, 0);
        LeanTween.rotateLocal(GirlDoorTransform, targetRotation, 1).setEase(LeanTweenType.easeOutQuad);
        GirlDoor.Open02();
    }
    void OpenDoorStep01()
    {
        // Local Y targets are -78 here, -27 for step 2 and -15 for step 3; rotateLocal tweens to
        // an absolute angle, so the steps do not add up.
        Vector3 targetRotation = new Vector3(0, -78, 0);
        LeanTween.rotateLocal(GirlDoorTransform, targetRotation, 1.45f).setEase(LeanTweenType.easeOutQuad);
        GroundOwner.EndingObj.InitEnding();
        GirlDoor.Open01();
    }
    IEnumerator GraduallyDisappearOpacity(GameObject Object, float damping)
    {
        // Renderer.material gives this renderer its own material instance, so the fade leaves
        // other objects sharing the material unchanged.
        Material material = Object.GetComponent<Renderer>().material;

        float startime = 0.0f;

        // Lerp clamps its factor to 1, so the value reaches exactly 0 after 1/damping seconds
        // (about 1.43 s for 0.7) and the loop ends; a material already at 0 opacity is destroyed
        // at once.
        while (material.GetFloat("_Opacity") > 0.0f)
        {
            startime += Time.deltaTime * damping;
            float val = Mathf.Lerp(1, 0, startime);
            material.SetFloat("_Opacity", val);
            yield return null;
        }
        DestroyImmediate(Object);
    }
}
