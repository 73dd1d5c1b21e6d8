/*
 * Plays named music and sound-effect clips and fades the volume of the main and ambient audio
 * sources over time. Clips are looked up by name in the inspector-filled arrays, then assigned to
 * a source and started. Each fade runs as a coroutine that eases one source from its current
 * volume toward a target. The handle of the running fade is kept per source so that a newer
 * request replaces it. The main source is taken from this GameObject in Awake, before Start begins
 * the ambient fade-in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [HideInInspector]
    public AudioSource MainAudioSource;
    bool AnimateVolumeDown = false;
    bool AnimateVolumeUp = false;
    float Smooth = 0.1f;
    float fadeProgress = 0;
    // The fade still running on each source; a new fade on that source stops it first.
    Coroutine MainFade;
    Coroutine AmbientFade;
    public AudioSource AmbientSound;
    public AudioSource SFXAudioSource;
    public AnimalSound AnimalSFXSource;
    public string ForestMainBGM;
    public string PuzzleMainBGM;
    public string RainPuzzleBGM;
    public string FlashbackBGM;
    public string AfterRainBGM;
    public string ForestDreamStartSFX;
    public AudioClip[] BGMs;
    public AudioClip[] SFXs;
    public AudioClip[] AnimalSounds;

    /// <summary>
    /// An unknown name leaves the clip null, and the source is still told to play.
    /// </summary>
    public void SetBGMAndPlay(string name)
    {
        MainAudioSource.clip = GetBGM(name);
        MainAudioSource.Play();
    }
    public void SetSFXAndPlay(string name)
    {
        SFXAudioSource.clip = GetSFX(name);
        SFXAudioSource.Play();
    }
    /// <summary>
    /// Searches the array in order and returns the first clip whose asset name matches exactly.
    /// Empty or destroyed slots are skipped, and null comes back when nothing matches.
    /// </summary>
    public AudioClip GetBGM(string name)
    {
        foreach(AudioClip bgm in BGMs)
        {
            if (!bgm)
                continue;
            if (bgm.name == name)
                return bgm;
        }
        return null;
    }

     public AudioClip GetSFX(string name)
    {
        foreach(AudioClip sfx in SFXs)
        {
            if (!sfx)
                continue;
            if (sfx.name == name)
                return sfx;
        }
        return null;
    }

    /// <summary>
    /// The main source is hidden from the inspector, so it must be the AudioSource on this same
    /// GameObject.
    /// </summary>
    void Awake()
    {
        MainAudioSource = GetComponent<AudioSource>();
    }
    void Start()
    {
        if(AmbientSound)
        {
            AmbientSound.Play();
            // Fades the ambience from whatever volume it starts at up to 0.5. At rate 0.1 this
            // takes about ten seconds.
            AmbientFade = StartCoroutine(VolumeUpSmoothRoutine(AmbientSound,0.1f,0.5f));
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ToggleVolumeDown(float rate)
    {
        // Each call stops the fade still running on the source, so the last fade called wins.
        if (MainFade != null) StopCoroutine(MainFade);
        MainFade = StartCoroutine(VolumeDownSmoothRoutine(MainAudioSource, rate, 0f));
    }
    /// <summary>
    /// Main music always fades to 0.575, while ambience tops out at 0.5.
    /// </summary>
    public void ToggleVolumeUp(float rate)
    {
        if (MainFade != null) StopCoroutine(MainFade);
        MainFade = StartCoroutine(VolumeUpSmoothRoutine(MainAudioSource, rate, 0.575f));
    }

    public void ToggleAmbienceVolumeDown(float rate)
    {
        if (AmbientFade != null) StopCoroutine(AmbientFade);
        AmbientFade = StartCoroutine(VolumeDownSmoothRoutine(AmbientSound, rate, 0f));
    }
    public void ToggleAmbienceVolumeUp(float rate)
    {
        if (AmbientFade != null) StopCoroutine(AmbientFade);
        AmbientFade = StartCoroutine(VolumeUpSmoothRoutine(AmbientSound, rate, 0.5f));
    }

    public void ToggleVolumeUpWithLimit(float rate, float limit)
    {
        if (MainFade != null) StopCoroutine(MainFade);
        MainFade = StartCoroutine(VolumeUpSmoothRoutine(MainAudioSource, rate, limit));
    }


    void VolumeDownSmoothly()
    {
        if (AnimateVolumeDown)
        {
            if (MainAudioSource.volume >= 0)
            {
                fadeProgress += Time.deltaTime * Smooth;
                MainAudioSource.volume = Mathf.Lerp(1, 0, fadeProgress);
                if (MainAudioSource.volume <= 0)
                {
                    AnimateVolumeDown = false;
                    fadeProgress = 0;
                }
            }
        }
    }
    void VolumeUpSmoothly()
    {
        if (AnimateVolumeUp)
        {
            if (MainAudioSource.volume <= 1)
            {
                fadeProgress += Time.deltaTime * Smooth;
                MainAudioSource.volume = Mathf.Lerp(0, 1, fadeProgress);
                if (MainAudioSource.volume >= 1)
                {
                    AnimateVolumeUp = false;
                    fadeProgress = 0;
                }
            }
        }
    }
    /// <summary>
    /// The interpolation factor grows by deltaTime times damping each frame, so a fade lasts about
    /// 1/damping seconds whatever the distance: damping 0.5 takes two seconds. A source already at
    /// or above target skips the loop and is then set straight to target, so an up-fade can also
    /// drop the volume at once.
    /// </summary>
    IEnumerator VolumeUpSmoothRoutine(AudioSource audio, float damping, float target)
    {
        float starttime = 0;
        float startvolume = audio.volume;

        while(audio.volume < target)
        {
            //音が上昇してく処理
            starttime += Time.deltaTime * damping;
            audio.volume = Mathf.Lerp(startvolume, target, starttime);
            yield return null;
        }
        audio.volume = target;
    }

        IEnumerator VolumeDownSmoothRoutine(AudioSource audio, float damping, float target)
    {
        float starttime = 0;
        float startvolume = audio.volume;

        while(audio.volume > target)
        {
            //音が下降してく処理
            starttime += Time.deltaTime * damping;
            audio.volume = Mathf.Lerp(startvolume, target, starttime);
            yield return null;
        }
        audio.volume = target;
    }
}
