/*
 * Controls a row of text options shown under a sentence. The options start invisible and fade to
 * 0.2 alpha when ShowQueries runs, after which selection is allowed. They fade out and deactivate
 * on HideQueries. Select brightens the chosen option to full alpha and dims the rest to 0.1. While
 * selection is allowed, the A/Left and D/Right keys move SelectedQueryID within
 * 0..Selections.Length-1 and play a sound from Owner's SFXs. A value of -1 means nothing is chosen
 * yet, and ScriptReader treats that as not ready to advance.
 */
using UnityEngine;

public class Query : MonoBehaviour {
    public TextMesh[] Selections;   /// 选项
    [HideInInspector]
    public bool AllowSelection;   /// 允许选择？询问
    [HideInInspector]
    public int SelectedQueryID = -1;    /// 已选询问目标
    public ScriptReader Owner;  /// 有关的剧本

    void Start() {
        foreach (TextMesh query in Selections) { //所有的可选项 透明度初始化为0
            // The near-zero duration makes the options effectively invisible from the first frame.
            LeanTween.alpha(query.gameObject, 0, 0.001f).setEase(LeanTweenType.easeInQuad);
        }
        /// Scale the text by screen
        float r = (float)Screen.width / (float)Screen.height;
        // An aspect ratio under 1.5, such as 4:3 at 1.33, gets the smaller size 32; 16:9 at 1.78
        // gets 40.
        if (r < 1.5) {
            foreach (TextMesh tmesh in Selections) tmesh.fontSize = 32;
        } else {
            foreach (TextMesh tmesh in Selections) tmesh.fontSize = 40;
        }
    }  

    public void HideQueries(float TransitionTime) {  /// 询问终了, 淡出
        AllowSelection = false;
        foreach (TextMesh query in Selections) {  //所有的可选项 透明度修改到0
            LeanTween.alpha(query.gameObject, 0, TransitionTime).setEase(LeanTweenType.easeInQuad).setOnComplete(DisableThisObject).setOnComplete(() => query.gameObject.SetActive(false));
        }
    }

    public void ShowQueries(float TransitionTime) { ///向下一句的过渡 淡入. 淡入过程中会执行EnableInput
        foreach (TextMesh query in Selections) {  //所有的可选项 透明度入0.2f
            // EnableInput runs when each option's tween completes, so selection opens once the
            // first fade finishes, after TransitionTime plus 0.4 s.
            LeanTween.alpha(query.gameObject, 0.2f, TransitionTime + 0.4f).setEase(LeanTweenType.easeInQuad).setOnComplete(EnableInput).setOnStart(() => { query.gameObject.SetActive(true); });
        }
    }

    public void Select(int number) { //被选中时的效果
        for (int index = 0; index < Selections.Length; index++) {
            float FinalAlpha = 0.1f;
            if (number == index) { FinalAlpha = 1; } 
            LeanTween.alpha(Selections[index].gameObject, FinalAlpha, 0.5f).setEase(LeanTweenType.easeInQuad);

        }
    }
    
    void Update() {
        if (AllowSelection){
            if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow)) { //键盘A或者左键
                // From no selection, left picks index 0; at index 0, further left presses do
                // nothing.
                if (SelectedQueryID == -1) {
                    SelectedQueryID = 0;
                    Owner.SFXSource.clip = Owner.SFXs[4];
                    Owner.SFXSource.Play();
                    Select(SelectedQueryID); //SelectedQueryID为0遍历所有的选项 根据这个值的效果的alpha透明度
                } else if (SelectedQueryID > 0) {
                    SelectedQueryID -= 1;
                    Owner.SFXSource.clip = Owner.SFXs[4]; 
                    Owner.SFXSource.Play();
                    Select(SelectedQueryID);
                }
                // Returning here skips the right-key check in the same frame once a left key has
                // been released.
                return;
            }
        }

        if (AllowSelection) {
            if (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow)) {
                if (SelectedQueryID == -1) {
                    // From no selection, right starts at index 1 when a second option exists, so
                    // the first press passes over index 0; with a single option it picks 0.
                    if (Selections.Length > 1) {
                        SelectedQueryID = 1;
                    } else {
                        SelectedQueryID = 0;
                    }
                    Owner.SFXSource.clip = Owner.SFXs[3];
                    Owner.SFXSource.Play();
                    Select(SelectedQueryID);
                }
                else if (SelectedQueryID < Selections.Length-1)
                {
                    SelectedQueryID += 1;
                    Owner.SFXSource.clip = Owner.SFXs[3];
                    Owner.SFXSource.Play();
                    Select(SelectedQueryID);                }
            }
        }
    }

    void EnableInput() { //允许输入
         AllowSelection = true; 
    } 
    void DisableThisObject() { //禁用此物体
        gameObject.SetActive(false);
    }
}
