using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene by its build index.
/// </summary>
public static class LoadingSceneManager
{
    public static void LoadScene(int sceneIndex)
    {
        SceneManager.LoadScene(sceneIndex);
    }
}
