/*
 * Plays the background music from 35% into its clip and unlocks user input after two seconds. When
 * Phase01Finish is called, it fades the music to silence and starts the final ending through
 * endingBehaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameStateLastPuzzle : MonoBehaviour {

    void Start() {
        Invoke("EnalbeControl", 2f);
        Bgm = GetComponent<AudioSource>();
        // For a 200-second clip, playback starts at 70 seconds.
        Bgm.time = Bgm.clip.length * 0.35f;
        Bgm.Play();
    }

    void Update() { 
    }

    public AudioClip SFXDoorHandle, Door_OpeningAutomatic, Door_ClosingAutomatic;
    public FinalEndingBehaviour endingBehaviour;
    AudioSource Bgm;
    /// 可开的门ID
    public int Phase01LastDoorID;
    public OpenableObject[] Openables;
    public OpenableObject[] Phase01Doors;

    private void EnalbeControl() {
        GameUtility.AllowUserInput = true;
    }

    public void Phase01Finish() {
        /// <summary>
        /// 剧本阶段01结束的动作 
        /// 1. 把音乐淡出
        /// 2. 开始结局
        /// </summary>
        StartCoroutine(VolumeDownSmoothRoutine(Bgm, 0.5f, 0));
        endingBehaviour.InitEnding();
    }

    /// <summary>
    /// The volume moves linearly from its starting level to target as starttime grows by damping
    /// per second, so with damping 0.5 the fade takes about 2 seconds. Once Lerp reaches target,
    /// the loop exits and the last assignment pins the value.
    /// </summary>
    IEnumerator VolumeDownSmoothRoutine(AudioSource audio, float damping, float target) {
        float starttime = 0;
        float startvolume = audio.volume;

        while (audio.volume > target) {
            starttime += Time.deltaTime * damping;
            audio.volume = Mathf.Lerp(startvolume, target, starttime);
            yield return null;
        }
        audio.volume = target;
    }
}
