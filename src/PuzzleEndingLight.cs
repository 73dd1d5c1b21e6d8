/*
 * Ending light that fades in on start and is collected when a ThirdPersonCharacter stays in its
 * trigger. Collection happens once: it fades the light out and plays its sound. It then either
 * asks the manager to spawn the next light or, for the manager's last ID, lowers the music, fades
 * the screen and loads the next scene in build order 6.35 s later.
 */
using UnityEngine;


public class PuzzleEndingLight : MonoBehaviourHelper {
    Renderer Rend;
    PuzzleEndingLightManager Manager;
    public ParticleSystem fx;
    public AudioSource SFX;
    [HideInInspector]
    public int LightID;
    bool Lighted;
    /// <summary>
    /// Called by the manager right after Instantiate and before Start, so Manager and LightID are
    /// set before any trigger callback.
    /// </summary>
    public void Init(PuzzleEndingLightManager manager, int id)
    {
        Manager = manager;
        LightID = id;
    }
    // Use this for initialization
    void Start () {
        Rend = GetComponent<MeshRenderer>();
        LightOn();
    }

    private void OnTriggerStay(Collider other)
    {
        // The returned component converts to true only when it is present.
        bool isPlayer = other.gameObject.GetComponent<ThirdPersonCharacter>();
        if (!isPlayer)
        {
            return;

        }
       
        if (Lighted)
        {
            return;
        }
        // Set before anything else so repeated OnTriggerStay calls while the player lingers return
        // early.
        Lighted = true;

        LightOff();

        SFX.Play();
        if (Manager.LightLastID == LightID)
        {
            GlobalAudioManager.ToggleVolumeDown(0.5f);
            GlobalGameState.ScreenFadeIn.GetComponent<ScreenFader>().FadeIn();
            Invoke("LoadNextScene", 6.35f);

        }
        else
        {
            GlobalAudioManager.ToggleVolumeUp(0.7f);
            Manager.SpawnLight();
        }
    }
    void LightOn()
    {
        AnimateAlpha(0, 1, 1.2f);
        fx.Play();
    }
    void LightOff()
    {
        AnimateAlpha(1, 0, 1.2f);
        fx.Stop();
    }
    private void LoadNextScene()
    {
        int nextSceneBuildIndex = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + 1;
        UnityEngine.SceneManagement.SceneManager.LoadScene(nextSceneBuildIndex);
    }
    public void AnimateAlpha(float from, float to, float time)
    {
        LeanTween.value(this.gameObject, (value) =>
        {
            Rend.material.SetFloat("_Opacity", value);
        }, from, to, time);
    }
}
