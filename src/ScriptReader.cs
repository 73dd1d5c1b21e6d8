/*
 * Steps through Script one sentence at a time on a single TextMesh, with one Query per sentence at
 * the same index. Each sentence fades in after TransitionTime plus its PostDelayTime, and input
 * opens when the fade ends. Space (once an option is chosen) or TryNextSentence closes input,
 * fades out the text and current options, and moves to the next index. After the last sentence,
 * the screen fades, this object's title music fades out, and scene 2 loads six seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

///<remarks>剧情脚本转换器</remarks> 
public class ScriptReader : MonoBehaviour {
    public Sentence[] Script;
    public Query[] Queries; /// Queries of Look Point
    public AudioClip[] SFXs; // 按钮上下，打字 
    public AudioSource SFXSource;
    /// <summary>
    /// Indexes both Script and Queries, so the two arrays pair up entry by entry.
    /// </summary>
    private int CurrentScriptID;
    private TextMesh Display; //当前语句对应的TextMesh
    [HideInInspector]
    public bool AllowInput;

    public GameObject ScreenFadeOut;
    public GameObject ScreenFadeIn;
    private float TransitionTime = 2.5f;

    void Start() {
        ScreenFadeOut.GetComponent<ScreenFader>().FadeOut();
        Display = GetComponent<TextMesh>(); //找到文本框的TextMesh
        Init();

        //Scale the text by screen
        float r = (float)Screen.width / (float)Screen.height;
        if (r < 1.5f) {
            Display.fontSize = 42;
        } else {
            Display.fontSize = 58;
        }
    }

    public void TryNextSentence() {
        // Input is disabled before the transition, so a second tap during the fade does nothing.
        if (AllowInput) {
            SFXSource.clip = SFXs[0];   /// 播放打字的声音
            SFXSource.Play();
            DisableInput();
            GotoNextSentence();
        }
    }

    void Update() {
        if(AllowInput && Input.GetKeyUp(KeyCode.Space))
            {   //到下一句的声音
            // A keyboard advance needs a chosen option; TryNextSentence, used by touch, does not
            // check this.
            if (Queries[CurrentScriptID].SelectedQueryID == -1) { //当前询问的ID为-1时不允许向下一句过渡 (因为没有被选中)
                return;
            }
            SFXSource.clip = SFXs[0]; //到下一句的声音
            SFXSource.Play(); 
            DisableInput();
            GotoNextSentence();
        }
    }

    private void Init() { 
        LeanTween.alpha(Display.gameObject, 0, TransitionTime).setEase(LeanTweenType.easeOutQuad);
        CurrentScriptID = 0;
        // With a non-empty Script, the first sentence appears after 2.5 s plus its PostDelayTime;
        // for example, 2.5 + 1 gives 3.5 s. An empty Script schedules nothing.
        if (Script.Length >= CurrentScriptID + 1) { Invoke("ShowWord", TransitionTime + Script[CurrentScriptID].PostDelayTime); }
    }
    private void GotoNextSentence() { 
        // SFXs needs at least five clips: 0 is the advance sound, 1 the sentence appearing, 2 this
        // transition, and 3 and 4 are used by Query for right and left.
        SFXSource.clip = SFXs[2]; //本质上SFXS数组就是一个存储所有声音片段的数组 根据SFXSource.clip = SFXs[index] 指定播放的片段
        SFXSource.Play();
        LeanTween.alpha(Display.gameObject, 0, TransitionTime).setEase(LeanTweenType.easeOutQuad);
        // The options of the outgoing sentence are hidden before the index moves on.
        Queries[CurrentScriptID].HideQueries(TransitionTime);
        CurrentScriptID++;
        if (Script.Length >= CurrentScriptID + 1) { //如果当前播放的脚本ID<脚本数量那就播放下一句
            Invoke("ShowWord", TransitionTime + Script[CurrentScriptID].PostDelayTime);
            // A single-option query is treated as a view-only line: after 6.9 s its only option is
            // selected automatically, so Space can advance.
            if (Queries[CurrentScriptID].Selections.Length == 1) { //如果是观看剧本
                StartCoroutine(DelayedExecute(Queries[CurrentScriptID], 6.9f));
            }
        } else {
            EndOpening();
        }
    }

    IEnumerator DelayedExecute(Query query, float delayTime) {
        yield return new WaitForSeconds(delayTime);
        query.SelectedQueryID = 0; 
        query.Select(0);
    }
    
    public void LocalizeUpdateContent() {
        if (Display) {
            // Re-reads the current sentence's Content, so changed text shows without moving to the
            // next sentence.
            Display.text = Script[CurrentScriptID].Content;            
        }
    }

    private void ShowWord() {
        Display.text = Script[CurrentScriptID].Content; //1 初始化文字内容为剧本的当前ID
        // Input opens only when this fade completes, 2.5 s after ShowWord starts.
        LeanTween.alpha(Display.gameObject, 1, TransitionTime).setEase(LeanTweenType.easeInQuad).setOnComplete(EnableInput);//2 初始化alpha透明度 
                                                                                        //淡入的缓动效果LeanTweenType.easeInQuad
        SFXSource.clip = SFXs[1]; //3 设置要播放的声音片段
        SFXSource.Play(); //4 播放创建好的片段
        Queries[CurrentScriptID].gameObject.SetActive(true); //5 开启当前询问的active
        Queries[CurrentScriptID].ShowQueries(TransitionTime); //6 淡入当前ID的询问选项
    }
    private void EnableInput() {          AllowInput = true;   }
    private void DisableInput() {         AllowInput = false;  }

    /// <summary>
    /// 到下一场景
    /// </summary>
    private void GoToNextScene() {
        // Always loads build index 2, whereas GameStateGirlRoom loads the index after its own.
        LoadingSceneManager.LoadScene(2);
    }

    private void EndOpening() {
        ScreenFadeIn.GetComponent<ScreenFader>().FadeIn(); 
        // The 6 s delay lets the screen fade and the music fade, about 2 s at damping 0.5, play
        // before loading.
        Invoke("GoToNextScene", 6f);

        AudioSource TITLEBGM = GetComponent<AudioSource>();
        StartCoroutine(VolumeSmoothRoutine(TITLEBGM, 0.5f, 0));
    }

    IEnumerator VolumeSmoothRoutine(AudioSource source, float damping, float target) {
        float starttime = 0;
        float startVolume = source.volume;

        while (source.volume > target) {
            starttime += Time.deltaTime * damping;
            source.volume = Mathf.Lerp(startVolume, target, starttime);
            yield return null;
        }
        source.volume = target;
    }

}
