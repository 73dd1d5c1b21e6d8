/*
 * Lantern the player toggles; lighting it opens a linked door and putting it out closes it. Each
 * change is a coroutine that fades a material's _MultColor value and a real light together. Fade
 * holds the running coroutine, so a new toggle stops it before starting another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DividedWorldLantern : InteractiveObject
{
    public GameObject Light;
    public Light RealLight;
    public Animator DoorAnim;
    public AudioSource DoorSound;
    [HideInInspector] public bool Lighted;
    // The fade still running; a new fade stops it first.
    Coroutine Fade;
    
    public override void Interact()
    {
        if (Fade != null) StopCoroutine(Fade);
        if (Lighted)
        {
            Fade = StartCoroutine(LightOff(Light, 3.0f));
        }
        else
        {
            Fade = StartCoroutine(LightOn(Light, 3.0f, 2.0f));
        }
    }

    public void LightOff()
    {
        if (Fade != null) StopCoroutine(Fade);
        Fade = StartCoroutine(LightOff(Light, 1.2f));
    }

    void OnTriggerEnter(Collider obj)
    {
        if (obj.gameObject.name == "Player")
        {
            PlayerInFront = true;
        }
    }

    void OnTriggerExit(Collider obj)
    {
        if (obj.gameObject.name == "Player")
        {
            PlayerInFront = false;
        }
    }

    IEnumerator LightOn(GameObject Object, float damping, float intensity)
    {
        float starttime = 0.0f;
        GlobalAudioManager.SetSFXAndPlay("LampOff");
        // Lerp clamps starttime at 1, so the value reaches intensity and the loop ends after about
        // 1 / damping seconds; with damping 3 that is a third of a second. If the value already
        // meets intensity, the loop is skipped.
        while (Object.GetComponent<Renderer>().material.GetFloat("_MultColor") < intensity)
        {
            starttime += Time.deltaTime * damping;
            float mod = Mathf.Lerp(0.0f, intensity, starttime);

            Object.GetComponent<Renderer>().material.SetFloat("_MultColor", mod);
            RealLight.intensity = Mathf.Lerp(0.0f, 5f, starttime);
            yield return null;
        }
        Object.GetComponent<Renderer>().material.SetFloat("_MultColor", intensity);
        // Lighted turns true only after the fade, so toggling mid-fade starts another fade-in from
        // zero instead of turning off.
        Lighted = true;
        DoorAnim.SetBool("Open", Lighted);
        if (!DoorSound.isPlaying)
        {
            DoorSound.Play();
        }
    }

    IEnumerator LightOff(GameObject Object, float damping)
    {
        // The off state is set at once, unlike LightOn, so the door closes before the fade.
        // Damping 1.2 gives about 0.83 seconds of fade.
        Lighted = false;
        DoorAnim.SetBool("Open", Lighted);
        if (!DoorSound.isPlaying)
        {
            DoorSound.Play();
        }
        float starttime = 0.0f;
        GlobalAudioManager.SetSFXAndPlay("LampOff");
        float startIntensity = Object.GetComponent<Renderer>().material.GetFloat("_MultColor");
        // Floor is 0.1, not 0, so an off lantern keeps a faint glow; the loop runs until the fade
        // has had its time, then snaps to that value.
        while (starttime < 1f)
        {
            starttime += Time.deltaTime * damping;
            float mod = Mathf.Lerp(startIntensity, 0.1f, starttime);

            Object.GetComponent<Renderer>().material.SetFloat("_MultColor", mod);
            RealLight.intensity = Mathf.Lerp(5f, 0f, starttime);
            yield return null;
        }
        Object.GetComponent<Renderer>().material.SetFloat("_MultColor", 0.1f);
    }
}
