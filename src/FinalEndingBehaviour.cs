using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The last puzzle's ending: input stops, the screen fades in and the next scene loads.
/// </summary>
public class FinalEndingBehaviour : MonoBehaviourHelper
{
    public ScreenFader Fader;
    public float NextSceneDelay = 6.35f;

    public void InitEnding()
    {
        GameUtility.AllowUserInput = false;
        Fader.FadeIn();
        Invoke("LoadNextScene", NextSceneDelay);
    }

    void LoadNextScene()
    {
        LoadingSceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
