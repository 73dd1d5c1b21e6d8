/*
 * Runs a machine that builds a door out of player movement. Interact plays a sound and, after 0.5
 * s, starts ContructOn or ConstructOff, which fade the lights and switch the door shaders, sound
 * and particles. The light fades, not Interact, set Activated when they finish. So Update starts
 * turning the player's movement into energy only once a light is fully lit. Energy rises to past
 * MaxEnergy, then falls to below zero, then rises again. Its level drives the door's build height
 * and colour.
 */
using System.Collections;
using UnityEngine;
public class Constructor : InteractiveObject
{
    public DoorConstructor Door;
    public GameObject[] Lights;
    public float MaxEnergy = 1000f;
    public float DoorHeight = 2.75f;
    /// <summary>
    /// This is in the same units as MaxEnergy and is changed only by Update while Activated.
    /// </summary>
    private float CurrEnergy = 1f;
    /// <summary>
    /// True adds movement to the energy and false subtracts it; Update flips it at the bounds.
    /// </summary>
    private bool IsFilling = true;
    private ThirdPersonUserControl CharacterControl;
    public ParticleSystem Effect;
    public Renderer DoorFrameRenderer;
    public Renderer DoorBodyRenderer;
    public Color ActivatedColor;
    public Color DeactivatedColor;
    [HideInInspector]
    public bool Activated = false;
    private AudioSource SFXObj;
    public AudioSource DoorSFXObj;
    void Start()
    {
        CharacterControl = GlobalGameCharacter.GetComponent<ThirdPersonUserControl>();
        SFXObj = GetComponent<AudioSource>();
    }
    IEnumerator ContructOn(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        foreach (GameObject light in Lights)
            StartCoroutine(LightOn(light, 3f, 3f));
        Door.WillOpen = false;
        DoorFrameRenderer.material.SetFloat("_ConstructOn", 1f);
        DoorBodyRenderer.material.SetFloat("_ConstructOn", 1f);
        DoorSFXObj.Play();
        Effect.Play();
    }
    IEnumerator ConstructOff(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        foreach (GameObject light in Lights)
            StartCoroutine(LightOff(light, 3.0f));
        // With MaxEnergy 1000, energy above 950 sets WillOpen true; otherwise it stays false from
        // ContructOn.
        if (CurrEnergy > MaxEnergy * 0.95f) Door.WillOpen = true;
        DoorFrameRenderer.material.SetFloat("_ConstructOn", 0f);
        DoorBodyRenderer.material.SetFloat("_ConstructOn", 0f);
        DoorSFXObj.Stop();
        Effect.Stop();

    }
    public override void Interact()
    {
        if (Activated)
        {
            SFXObj.clip = GlobalAudioManager.GetSFX("ConstructMachineOff");
            // Playback starts 0.9 s into the clip; the on-clip below starts at 0.4 s.
            SFXObj.time = 0.9f;
            SFXObj.Play();
            StartCoroutine(ConstructOff(0.5f));
        }
        else
        {
            SFXObj.clip = GlobalAudioManager.GetSFX("ConstructMachineOn");
            SFXObj.time = 0.4f;
            SFXObj.Play();
            StartCoroutine(ContructOn(0.5f));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Activated)
        {
            // Once energy passes MaxEnergy it drains until it drops below 0, so it cycles rather
            // than stopping at a bound.
            if (CurrEnergy > MaxEnergy)
            {
                IsFilling = false;
            }
            else if (CurrEnergy < 0)
            {
                IsFilling = true;
            }
            // With MaxEnergy 1000, energy above 965 shows ActivatedColor; anything lower shows
            // DeactivatedColor.
            if (CurrEnergy > MaxEnergy * 0.965f)
            {
                DoorFrameRenderer.material.SetColor("_ConstructColor", ActivatedColor);
                DoorBodyRenderer.material.SetColor("_ConstructColor", ActivatedColor);
            }
            else
            {
                DoorFrameRenderer.material.SetColor("_ConstructColor", DeactivatedColor);
                DoorBodyRenderer.material.SetColor("_ConstructColor", DeactivatedColor);
            }
            if (IsFilling)
            {
                float multConstant = 1f;
                // Near the top, filling slows to a tenth, so the last stretch needs ten times the
                // movement.
                if (CurrEnergy > MaxEnergy * 0.965f) multConstant = 0.1f;
                // Movement (0.5, 0, -0.3) adds 0.8, or 0.08 above the 96.5% mark. This is added
                // once per frame and is not scaled by Time.deltaTime.
                float energyDelta = (Mathf.Abs(CharacterControl.Movement.x) + Mathf.Abs(CharacterControl.Movement.z)) * multConstant;
                CurrEnergy += energyDelta;
                // The result goes to _ConstructY on both door materials and to the particle
                // height.
                float DoorHeightRemap = GameUtility.Remap(CurrEnergy, 0, MaxEnergy, 0, DoorHeight);

                DoorFrameRenderer.material.SetFloat("_ConstructY", DoorHeightRemap);
                DoorBodyRenderer.material.SetFloat("_ConstructY", DoorHeightRemap);
                // Only the effect's world y is replaced, so the particles stay over the door and
                // track the build edge.
                Vector3 EffectPosition = Effect.transform.position; EffectPosition.y = DoorHeightRemap;
                Effect.gameObject.transform.position = EffectPosition;
            }
            else
            {
                float multConstant = 1f;
                // This mirrors the filling slowdown: below 3.5% of MaxEnergy, draining runs at a
                // tenth.
                if (CurrEnergy < MaxEnergy * 0.035f) multConstant = 0.1f;
                float energyDelta = -(Mathf.Abs(CharacterControl.Movement.x) + Mathf.Abs(CharacterControl.Movement.z)) * multConstant;
                CurrEnergy += energyDelta;
                float DoorHeightRemap = GameUtility.Remap(CurrEnergy, 0, MaxEnergy, 0, DoorHeight);

                DoorFrameRenderer.material.SetFloat("_ConstructY", DoorHeightRemap);
                DoorBodyRenderer.material.SetFloat("_ConstructY", DoorHeightRemap);

                Vector3 EffectPosition = Effect.transform.position; EffectPosition.y = DoorHeightRemap;
                Effect.gameObject.transform.position = EffectPosition;
            }
        }
    }
    private void OnTriggerEnter(Collider obj)
    {
        if (obj.gameObject.name == "Player")
        {
            // Only an object named exactly "Player" counts.
            PlayerInFront = true;
        }
    }
    private void OnTriggerExit(Collider obj)
    {
        if (obj.gameObject.name == "Player")
        {
            PlayerInFront = false;
        }
    }
    IEnumerator LightOn(GameObject Object, float damping, float intensity)
    {
        float currentintensity = 0f;
        float starttime = 0;
        // The lerp factor grows by deltaTime times damping, so damping 3 reaches full alpha in
        // about a third of a second. Mathf.Lerp clamps the factor, so the alpha ends exactly at
        // intensity and the loop exits. Because sharedMaterial is edited, every renderer using
        // that material changes too.
        while (Object.GetComponent<Renderer>().sharedMaterial.GetColor("_Color").a < intensity)
        {
            starttime += Time.deltaTime * damping;
            currentintensity = Mathf.Lerp(0f, intensity, starttime);
            Color c = Object.GetComponent<Renderer>().sharedMaterial.GetColor("_Color");
            c.a = currentintensity;
            Object.GetComponent<Renderer>().sharedMaterial.SetColor("_Color", c);

            yield return null;
        }
        Activated = true;
    }

    IEnumerator LightOff(GameObject Object, float damping)
    {
        float currentintensity = 0f;
        float starttime = 0;
        // The fade runs from the current alpha down to 0.1. If the alpha is already at or below
        // 0.1, the loop is skipped and Activated is cleared at once.
        float startIntensity = Object.GetComponent<Renderer>().sharedMaterial.GetColor("_Color").a;
        const float intensity = 0.1f;
        while (Object.GetComponent<Renderer>().sharedMaterial.GetColor("_Color").a > intensity)
        {
            starttime += Time.deltaTime * damping;
            currentintensity = Mathf.Lerp(startIntensity, intensity, starttime);
            Color c = Object.GetComponent<Renderer>().sharedMaterial.GetColor("_Color");
            c.a = currentintensity;
            Object.GetComponent<Renderer>().sharedMaterial.SetColor("_Color", c);

            yield return null;
        }
        Activated = false;
    }
}
