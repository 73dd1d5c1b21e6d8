/*
 * Records the current scene's build index in saved data on start, then polls whether every entry
 * in Stories has been shown. The first check runs at 3 seconds and later checks run every 3.5
 * seconds. Once all entries have been shown, it fades the ambient sound and screen at 2 seconds
 * and loads the next scene at 8.2 seconds. readyForEnding stops the ending from being scheduled
 * again, because the repeating poll keeps running.
 */
using UnityEngine;

/// <summary>
///<param name="Stories;[]">剧情，@see StoryObject
public class GameStateGirlRoom : MonoBehaviour {

    void Start() {
        GameData.Instance.SaveData(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex, -1);
        InvokeRepeating("CheckIfItsReadyForEnding", 3f, 3.5f);

    }

    void Update() {
    } 

    public StoryObject[] Stories;   /// 剧情

    private void CheckIfItsReadyForEnding() {
        /// <summary>
        /// 如果还没有进入非关卡状态 && 检查这个场景的剧情
        /// </summary>
        if (!readyForEnding && CheckStory()) {
            readyForEnding = true;
            Invoke("SceneFade", 2f);
            Invoke("ProceedNextScene", 8.2f);
        }
    }

    private void ProceedNextScene() {
        /// <summary>
        /// 到下一场景 @see LoadingSceneManager 
        /// </summary>
        int curid = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
        // The next scene is one build index past the current one; for example, index 4 loads index
        // 5.
        LoadingSceneManager.LoadScene(curid + 1);
    }

    private bool readyForEnding;

    /// <summary>
    /// 检查剧情列表
    /// </summary>
    private bool CheckStory() {
        // An empty Stories array passes this check, so the ending would be scheduled on the first
        // poll.
        foreach (StoryObject story in Stories) if (!story.IsShowed) return false;
        return true;
    }

    public StoryObjectManager ObjManager;
    /// <summary>
    /// 调低背景音量并使场景fadein 
    /// </summary>
    private void SceneFade() {
        // Both fades are skipped when ObjManager is unassigned, but the scene still loads at 8.2
        // s.
        if (ObjManager) ObjManager.StartVolumeDown();
        if (ObjManager) ObjManager.fadein.FadeIn();
    }

}
