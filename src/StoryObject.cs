using UnityEngine;
public class StoryObject : MonoBehaviourHelper
{
    public bool IsFinal;
    public bool IsShowed;
    public bool IsPlayerFront;
    public StoryObjectManager ObjManager;

    void Start()
    {
        
    }

    /// <summary>
    /// Null entries in StoryObjects are skipped, and the final object never sets its own IsShowed,
    /// so it must be left out of the list or the check never passes.
    /// </summary>
    protected bool IsStoryObjectsCompleted()
    {
        foreach (StoryObject obj in ObjManager.StoryObjects) 
        {
            if(obj && !obj.IsShowed)
                return false;
        }
        return true;
    }

    protected virtual void Update()
    {
        // The key counts only on the frame it goes down and the shared interaction flag is
        // cleared once a dialogue is shown, so one press or tap opens only one dialogue.
        bool IsInteraction = GlobalGameCharacter.CurrentInteraction || Input.GetKeyDown(KeyCode.Space);
        if(IsPlayerFront && IsInteraction)
        {
            ShowDialogue();
            GlobalGameCharacter.CurrentInteraction = false;
        }
    }

    public virtual void DoEnding()
    {
        
    }

    void LoadNextScene()
    {
        int nextScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + 1;
        LoadingSceneManager.LoadScene(nextScene);
    }

    public virtual void ShowDialogue()
    {
        // The final object never counts itself as shown, so it can fire DoEnding again on every
        // later interaction.
        if(!IsFinal)        
            IsShowed = true;
        
        // DoEnding is empty here, so a final object does nothing until a subclass overrides it.
        if(IsFinal && IsStoryObjectsCompleted()) 
        {
            DoEnding();
        }
        
    } 

    /// <summary>
    /// Only the player's collider sets or clears this flag.
    /// </summary>
    protected virtual void OnTriggerEnter(Collider obj)
    {
        if (obj.gameObject.name == "Player")
            IsPlayerFront = true;
    }

    protected virtual void OnTriggerExit(Collider obj)
    {
        if (obj.gameObject.name == "Player")
            IsPlayerFront = false;
    }
}
