/*
 * Keeps the save in PlayerPrefs under fixed keys: a scene build index with a progress number, a
 * count of endings cleared, a graphics setting and a butterfly value. Awake keeps a single
 * instance alive across scene loads through the static Instance. GetProgressID hands back progress
 * only when the saved scene index matches the active scene, and 0 otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The save, kept in PlayerPrefs. The first instance lives on across scenes; later ones remove
/// themselves.
/// </summary>
public class GameData : MonoBehaviour
{
    public static GameData Instance;

    const string SceneKey = "SavedScene";
    const string ProgressKey = "SavedProgress";
    const string EndingKey = "EndingA";
    const string GraphicsKey = "GraphicsSetting";
    const string ButterFlyKey = "ButterFly";

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SaveData(int scene, int progress)
    {
        PlayerPrefs.SetInt(SceneKey, scene);
        PlayerPrefs.SetInt(ProgressKey, progress);
        PlayerPrefs.Save();
    }

    public int GetProgressID()
    {
        // Progress saved by another scene (the girl room saves -1) is not this scene's.
        if (PlayerPrefs.GetInt(SceneKey) != SceneManager.GetActiveScene().buildIndex)
        {
            // A missing SceneKey reads as 0, so with no save this returns 0 in every scene except
            // build index 0. In that scene, the missing ProgressKey also reads as 0.
            return 0;
        }
        return PlayerPrefs.GetInt(ProgressKey);
    }

    public void ResetProgress()
    {
        PlayerPrefs.DeleteKey(SceneKey);
        PlayerPrefs.DeleteKey(ProgressKey);
        PlayerPrefs.Save();
    }

    public void SaveEndingClear()
    {
        // Each call adds one, so the first clear takes the count from 0 to 1.
        PlayerPrefs.SetInt(EndingKey, GetEndingA() + 1);
        PlayerPrefs.Save();
    }

    public int GetEndingA()
    {
        return PlayerPrefs.GetInt(EndingKey);
    }

    public int GetGraphicsSetting()
    {
        return PlayerPrefs.GetInt(GraphicsKey);
    }

    public int GetButterFly()
    {
        return PlayerPrefs.GetInt(ButterFlyKey);
    }
}
