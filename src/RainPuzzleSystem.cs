/*
 * Runs the storm around the rain doors. PuzzleHelper switches rain and darkening on and off by
 * player distance. While it rains, Update fires a lightning strike each time its timer passes
 * DurationLightning, then plays a distant boom 11 s later. A strike flashes the sky, gusts the
 * rain, fog and ground-water particles, pushes the character and triggers every light animator.
 * 0.24 s later the camera shakes, the character is shoved and all doors are blown shut in turn,
 * with ThunderCame holding DoorRain closed meanwhile.
 */
using UnityEngine;
using System.Collections;

public class RainPuzzleSystem : MonoBehaviourHelper {
    
    [Space(10)]
    public DoorRain[] doors;
    
    [Space(10)]
    public Animator[] LightAnims;
    
    [Space(10)]
    public ParticleSystem[] Rains;
    public ParticleSystem StormSky;
    public ParticleSystem Fog;
    public ParticleSystem GroundWater;
    
    [Space(10)]
    public ParticleSystem[] Effects;
    
    [Space(10)]
    float DurationLightning = 24.5f;
    float DurationSoundFX = 11.0f;
    float elapsed = 0.0f;
    public AudioSource SFXThunder;
    public AudioSource SFXDistbomb;
    public AudioSource SFXRaining;
    public AudioSource SFXDoorShatters;

    Animator GlobalLightAnim;
    Animator CharacterAnim;
    Rigidbody CharacterRigidBody;
    public EventGround GroundOwner;
    bool LightiningSoundReady = false;
    float elapsedRaining = 0.0f;
    [HideInInspector]
    public bool IsRaining;

    public bool ThunderCame = false;
   
    // Use this for initialization
    void Start () {
        GlobalLightAnim = GlobalLight.GetComponent<Animator>();
        CharacterAnim = GlobalGameCharacter.GetComponent<Animator>();
        CharacterRigidBody = GlobalGameCharacter.GetComponent<Rigidbody>();
        // This overrides the 24.5 s initializer, so strikes come every 32.5 s.
        DurationLightning = 32.5f;
    }
	
	// Update is called once per frame
	void Update () {
        // elapsed grows even while dry, so if rain starts after more than 32.5 s the first strike
        // fires on that frame.
        elapsed += Time.deltaTime;
        if (elapsed > DurationLightning && IsRaining)
        {
            elapsed = 0.0f;
            ShootLightning();
            LightiningSoundReady = true;
        }
        // The boom counter runs only after a strike; if rain stops first it keeps counting, and
        // the boom plays as soon as rain resumes.
        if (LightiningSoundReady)
        {
            elapsedRaining += Time.deltaTime;
        }
        if (elapsedRaining > DurationSoundFX && IsRaining)
        {
            elapsedRaining = 0.0f;
            SFXDistbomb.Play();
            LightiningSoundReady = false;
        }
        if (GroundOwner.StageFinished)
        {
        }
	}
    public void TurnOffRainSounds()
    {
        SFXDistbomb.Stop();
        SFXThunder.Stop();
        SFXRaining.Stop();
        SFXDoorShatters.Stop();
    }

    private void ActivateParticles()
    {
        foreach (ParticleSystem ps in Effects)
        {
            ps.Play();
        }
    }

    private void DeactivateParticles()
    {
        foreach (ParticleSystem ps in Effects)
        {
            ps.Stop();
        }
    }

    public void StartDarken()
    {
        GlobalLightAnim.SetBool("Raining", true);
    }
    public void StopDarken()
    {
        GlobalLightAnim.SetBool("Raining", false);
    }

    public void StartRaining()
    {
        ActivateParticles();
        IsRaining = true;
    }
    public void StopRaining()
    {
        DeactivateParticles();
        IsRaining = false;
    }

    IEnumerator DelayedAction(DoorRain raindoor,float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        raindoor.Anim.SetTrigger("WindPush");
        raindoor.Anim.SetBool("Open", false);
        raindoor.IsOpen = false;
        // Every door's coroutine clears the flag, so it drops once the zero-wait first door
        // closes, while later doors are still pending.
        ThunderCame = false;      
    }
    IEnumerator DelayedSoundPlay(AudioSource audio,float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        if (IsRaining)
        {
            audio.Play();
        }
    }
    private void CloseAllDoorsWithWind()
    {
        // Doors close 0.05 s apart in array order: doors[0] at 0, doors[1] at 0.05 and doors[5] at
        // 0.25 s.
        float waitTime = 0;
        ThunderCame = true;
        foreach (DoorRain door in doors)
        {
            StartCoroutine(DelayedAction(door, waitTime));
            waitTime += 0.05f;
        }
    }
    
    private void ShootLightning()
    {
        Invoke("ShootShakeCamera", 0.24f);
        StormSky.Emit(1);
        foreach (ParticleSystem ps in Rains)
        {
            StartCoroutine(BlowWindToRain(ps, 2, 16));
        }
        StartCoroutine(BlowWindToStaticFX(Fog, 2, -12));
        StartCoroutine(BlowWindToStaticFX(GroundWater, 1.2f, -6));
        CharacterAnim.SetTrigger("WindPush");
        foreach (Animator anim in LightAnims)
        {
            anim.SetTrigger("ShootLightning");
        }
        GlobalLightAnim.SetTrigger("ShootLightning");
    }

    private void ShootShakeCamera()
    {
        StartCoroutine(ShakeCamera(0.4f, 0.56f));
        // A single push of -900 along world Z, in the default Force mode.
        CharacterRigidBody.AddForce(new Vector3(0, 0, -900));
        CloseAllDoorsWithWind();
        SFXDoorShatters.Play();
        SFXThunder.Play();
    }
    IEnumerator ShakeCamera(float duration, float magnitude)
    {
        float elapsed = 0.0f;
        Vector3 originalCamPos = Camera.main.transform.position;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float percentComplete = elapsed / duration;
            // damper stays 1 for the first 75% of the shake, then falls linearly to 0; at 87.5%,
            // 4·0.875 − 3 = 0.5 gives half strength.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;
            // Only X and Y shake; Z keeps the camera's current value.
            Camera.main.transform.position = new Vector3(originalCamPos.x+x,originalCamPos.y+y, Camera.main.transform.position.z);
            yield return null;
        }
    }
    IEnumerator BlowWindToRain(ParticleSystem rain, float duration, float magnitude)
    {
        float elapsed = 0.0f;
        var module = rain.velocityOverLifetime;
        // The curve's current two constants are the base that the gust scales and later restores.
        Vector2 originZ = new Vector2(module.z.constantMin, module.z.constantMax);
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            // The factor runs from magnitude down to 0. With duration 2 and magnitude 16, at 1 s
            // the velocity is 8× the original; it then drops to 0 before being restored.
            float percentCompleteReverse = (duration-elapsed) / duration;
            percentCompleteReverse *= magnitude;
            VelocitySet(rain, new Vector2(originZ.x * percentCompleteReverse, originZ.y * percentCompleteReverse));
            yield return null;
        }
        VelocitySet(rain, originZ);
    }

    IEnumerator BlowWindToStaticFX(ParticleSystem fog, float duration, float magnitude)
    {
        float elapsed = 0.0f;
        // Static effects are reset to zero velocity, not to the values they had before.
        Vector2 originZ = new Vector2(0.0f, 0.0f);
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float percentCompleteReverse = (duration - elapsed) / duration;
            percentCompleteReverse *= magnitude;
            // Fog starts at -12 and ground water at -6 along Z, both easing linearly to 0.
            VelocitySet(fog, new Vector2(percentCompleteReverse, percentCompleteReverse));
            yield return null;
        }
        VelocitySet(fog, originZ);
    }

    private void VelocitySet(ParticleSystem rain, Vector2 z)
    {
        // MinMaxCurve is a struct copy, so it must be written back to vol.z for the change to
        // apply; the mode is forced to two constants.
        var vol = rain.velocityOverLifetime;
        ParticleSystem.MinMaxCurve curve = vol.z;
        curve.mode = ParticleSystemCurveMode.TwoConstants;
        curve.constantMin = z.x;
        curve.constantMax = z.y;
        vol.z = curve;
    }
}
