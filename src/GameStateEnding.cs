/*
 * Waits for every EndingAnimator in Endings to finish, then fades the screen and loads the next
 * scene. Polling starts 3 s after Start and repeats once a second. The first time all endings are
 * complete, the fade is scheduled after NextSceneFadeDelay and the load after
 * NextSceneLoadingDelay, both counted from that moment.
 */
using UnityEngine;

public class GameStateEnding : MonoBehaviour
{
    public EndingAnimator[] Endings;
    public ScreenFader Fadein;
    public ScreenFader Fadeout;

    bool IsGoingNextScene;
    public float NextSceneFadeDelay;

    public float NextSceneLoadingDelay = 6.7f;

    public bool CustomNextScene;
    public int CustomNextSceneID;

    public bool EndingVariation;
    public int VariationEndingSceneID;

    // Start is called before the first frame update
    void Start()
    {
        Fadeout.FadeOut();
        InvokeRepeating("CheckReadyForNextScene", 3f, 1f);
    }

    void CheckReadyForNextScene()
    {
        // The polling keeps repeating, so IsGoingNextScene keeps the fade and load from being
        // scheduled twice.
        if (CheckEndingsCompleted() && !IsGoingNextScene) 
        {
            IsGoingNextScene = true;
            Invoke("FadeScene", NextSceneFadeDelay);
            Invoke("LoadNextScene", NextSceneLoadingDelay);
        }
    }

    void FadeScene() 
    {
        Fadein.FadeIn();
    }

    bool CheckEndingsCompleted() 
    {
        // With no endings listed, the scene moves on at the first poll.
        if(Endings.Length == 0) 
        {
            return true;
        }

        foreach (EndingAnimator ending in Endings) 
        {
            if (!ending.IsCompleted) 
            {
                return false;
            }
        }

        return true;
    }

    void LoadNextScene()
    {
        int NextSceneID = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + 1;
        
        // Later rules override earlier ones. From build index 4 the default is 5; CustomNextScene
        // replaces that with CustomNextSceneID, and a butterfly count above 0 with EndingVariation
        // replaces either with VariationEndingSceneID.
        if(CustomNextScene)
            NextSceneID = CustomNextSceneID;
        
        if (EndingVariation && GameData.Instance.GetButterFly() > 0) 
            NextSceneID = VariationEndingSceneID;
        
        UnityEngine.SceneManagement.SceneManager.LoadScene(NextSceneID);
    }
}
