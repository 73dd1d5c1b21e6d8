/*
 * Rain-stage ending. InitEnding flags the ground as ending-ready, pauses input for 2.5 s, turns
 * the camera to the target, lowers the music and shuts off rain, darkness and their sounds,
 * without calling the base InitEnding. PlayEnding hands over to the base and hides and rests the
 * ghost. On timers it then plays the secret-area music at 4.5 s, spawns LastLightPrefab at the
 * character at 6 s, and at 6.4 s stops the ghost following and deactivates this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class RainEndingBehaviour : EndingBehaviour {
    public GameObject EventGirlMask;
    public RainPuzzleSystem PuzzlePointer;
    public Text EndText;

    public GameObject LastLightPrefab;

    public override void InitEnding()
    {
        // PuzzleHelper skips its distance checks once this is set, so it cannot restart the rain
        // or darkness switched off below.
        GroundOwner.IsEndingReady = true;
        GlobalGameCharacter.StopInputAndResetIn(2.5f);
        Invoke("LightOnDoor0", 1.0f);
        GlobalCamera.LookAtObjectAndComeback(EndingCameraTarget, 0.5f, 4.2f);
        GlobalAudioManager.ToggleVolumeDown(0.5f);
        TrunOffPhenomenon();
    }

    public override void PlayEnding(int NextStageID)
    {
        AudioSource audio = GetComponent<AudioSource>();
        audio.clip = GlobalAudioManager.GetSFX("Appear2None");
        audio.pitch = 1.0f;
        audio.volume = 1.0f;
        audio.PlayDelayed(1.2f);
        StartCoroutine(GameUtility.GraduallyDisappearOneLightInChildrenNocheck(this.gameObject, 0.5f));
        // The NextStageID argument is ignored; the base always receives finalMapID.
        base.PlayEnding(GlobalGameState.finalMapID);
        GlobalGhostGirl.ModelRenderer.enabled = false;
        GlobalGhostGirl.EnergyActivatedVFX.Stop();
        GlobalGhostGirl.PuzzleBlocker.SetActive(false);
        GlobalGhostGirl.GhostState = GhostMovement.State.Resting;
        Invoke("InitLastLight", 6.0f);
        Invoke("InitLastBGM", 4.5f);
    }
    private void InitLastBGM()
    {
        GlobalAudioManager.ToggleVolumeUp(0.5f);
        GlobalAudioManager.SetBGMAndPlay("secretarea_loop");
    }
    private void InitLastLight()
    {
        // HIDEGHOST runs 0.4 s after this, which is 6.4 s after PlayEnding.
        Invoke("HIDEGHOST", 0.4f);
        Instantiate(LastLightPrefab, GlobalGameCharacter.transform.position, Quaternion.identity);
    }
    private void HIDEGHOST()
    {
        GlobalGhostGirl.DeactiveFollow();
        // Deactivating this object stops the coroutines started on it, including the light fade
        // begun in PlayEnding.
        this.gameObject.SetActive(false);
    }
    private void TrunOffPhenomenon()
    {
        PuzzlePointer.StopDarken();
        PuzzlePointer.StopRaining();
        PuzzlePointer.TurnOffRainSounds();
    }

    private void LightOnDoor0()
    {
        StartCoroutine(GameUtility.GraduallyAppearOneLightInChildren(this.gameObject, 0.75f, 4.2f));
    }

    private void DestroyEventGirl()
    {
        DestroyImmediate(EventGirl);
    }
}
