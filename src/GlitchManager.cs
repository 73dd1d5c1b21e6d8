/*
 * Switches between two glitch cameras with a sound effect, returns to the main view by disabling
 * both, and can enable the main camera's glitch effect.
 */
using UnityEngine;

public class GlitchManager : MonoBehaviour {
    AudioSource glitchSFX;
    public GlitchEffect maincam;
    public Camera cam1, cam2;

    // Use this for initialization
    void Start () {
        glitchSFX = GetComponent<AudioSource>();
    }

	public void SelectGlitchCam()
    {
        if (!glitchSFX.isPlaying)
        {
            glitchSFX.Play();
        }

        // With neither glitch camera on, one is chosen at random; otherwise both flip, which swaps
        // them when just one is on.
        if (!cam1.enabled && !cam2.enabled)
        {
            // Range with int bounds excludes the upper bound, so this yields 0 or 1.
            int camera = Random.Range(0, 2);

            if (camera == 0)
            {
                cam1.enabled = true;
                cam2.enabled = false;
            }
            else
            {
                cam1.enabled = false;
                cam2.enabled = true;
            }
        }
        else
        {
            cam1.enabled = !cam1.enabled;
            cam2.enabled = !cam2.enabled;
        }
    } // End of SelectGlitchCam
    public void BackToMainCam()
    {
        cam1.enabled = false;
        cam2.enabled = false;
        glitchSFX.Pause();
    } // End of BackToMainCam
    public void GlitchMainCam()
    {
        maincam.enabled = true;
    } // End of GlitchMainCam
}
