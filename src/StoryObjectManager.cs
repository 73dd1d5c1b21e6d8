/*
 * Fades the screen out at scene start and, on request, fades the ambient StoryAudioSource to
 * silence. GameStateGirlRoom calls StartVolumeDown and uses fadein when its story ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

///;<param name="StoryObjects;">剧情的数组
///;<param name="fadein/fadeout:淡入/淡出"
///;<param name="gamecharacter;">这个<see cref="ThirdPersonCharacter"/>脚本
///;<param name="StoryAudioSource;">播放声音背景音(比如风声,鸟鸣)
public class StoryObjectManager : MonoBehaviour {
    private void Start() {
        fadeout.FadeOut();
    }

    public StoryObject[] StoryObjects;  /// 剧情数组
    public ScreenFader fadein, fadeout; /// 屏幕淡入淡出
    public ThirdPersonCharacter gamecharacter;  /// 这个角色脚本
    public AudioSource StoryAudioSource; /// 播放声音背景音(比如风声,鸟鸣)

    /// <summary>
    /// 开始调低音量
    /// </summary>
    public void StartVolumeDown() {
        StartCoroutine(GraduallyDisappearAudio(0.4f));
    }
    /// <summary>
    /// 逐渐减小背景音音量
    /// </summary>
    /// <param name="damping">减小速率</param>
    public IEnumerator GraduallyDisappearAudio(float damping) {
        float startime = 0;
        float startvolume = StoryAudioSource.volume;
        // With damping 0.4, the Lerp factor reaches 1 after 2.5 s; Lerp then returns exactly 0, so
        // the loop stops with the sound silent.
        while (StoryAudioSource.volume > 0) {
            startime += Time.deltaTime * damping;
            StoryAudioSource.volume = Mathf.Lerp(startvolume, 0, startime); /// 音量的渐变值
            yield return null;
        }
    }
}
