/*
 * Runs a one-time timed story sequence when the player stands in the trigger, presses interact or
 * Space, and the ghost girl is ready. Invoke calls stage it: sound and a light camera shake start
 * at 1.5 s, and StartDrawing runs at 5 s. The door then opens at 5.1 s, and RevealEvent at 5.3 s
 * stops the first shake, gives a stronger one, particles, a light flash and staggered card fades.
 * The next stage loads five seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Story01 : InteractiveObject
{
    //任務開始
    [HideInInspector]
    public bool StoryEventFinished;
    private bool StartActivation = false;

    //繪圖動畫
    public ParticleSystem[] particles;

    //下個關卡
    public int NextStageID = 0;

    //相機震動物件
    private IEnumerator coroutine;
    public EventGround GroundOwner;

    //音效
    public StorySoundHandler SondHandler;

    //閃爍道具
    public GameObject LightObj;

    public MeshRenderer[] MemoryCards;

    //下一個關卡需求能量
    public int NextEnergyNeed = 3;

    /// <summary>
    /// Set when the sequence starts and never cleared, so it blocks any second start from this
    /// instance.
    /// </summary>
    private bool CameraShakeInAction = false;
    private float RequiredPressedTime = 5.0f;
    private float AnimationDelayTime = 1.5f;

    private Animator Anim;

    private void Start()
    {
        Anim = GetComponent<Animator>();
    }

    private void StartEndingSound()
    {
        SondHandler.TurnOnSound();
    }

    //互動事件
    void Update()
    {
        //判斷是否為正在製圖的角色
        if (GlobalGameCharacter.CurrentInteraction || Input.GetKey(KeyCode.Space))
        {
            // All guards must hold together. PlayerInFront comes from the trigger callbacks below.
            if (PlayerInFront && !StoryEventFinished && !StartActivation && !CameraShakeInAction)
            {
                //判斷女孩能力、開始脈動、車體晃動
                if (GlobalGhostGirl.IsReadyForStoryDoor())
                {
                    CameraShakeInAction = true;
                    // The shake coroutine is only created here. StartCameraShake starts it after
                    // the delay, and RevealEvent stops it through this stored reference.
                    coroutine = ShakeCamera(RequiredPressedTime, 0.1f);
                    Invoke("StartEndingSound", AnimationDelayTime);
                    Invoke("StartCameraShake", AnimationDelayTime);
                    StartCoroutine(GameUtility.LookAtInteraction(InteractionLookTarget, 2.5f, GlobalGameCharacter.gameObject));
                    Invoke("StartDrawing", RequiredPressedTime);
                    GlobalGameCharacter.StopInputAndResetIn(RequiredPressedTime);
                    GlobalGhostGirl.ToggleTriggeringAnimation(true);
                    GlobalGhostGirl.ClearActivatedVFX();
                    GlobalGameCharacter.PlayerAnimator.SetBool("HandOn", true);
                }
                // The interaction flag is consumed only when the player is in front and no
                // sequence is running, whether or not the girl was ready.
                GlobalGameCharacter.CurrentInteraction = false;
            }
        }
    }

    void StartDrawing()
    {
        StartActivation = true;
        GlobalGameCharacter.StopInputAndResetIn(1f);
        Invoke("RevealEvent", 0.3f);
        Invoke("OpenStoryDoor", 0.1f);
    }

    void OpenStoryDoor()
    {
        Anim.SetBool("Open", true);
        GetComponent<AudioSource>().Play();
    }

    //消失的特效
    void VanishEvent()
    {
        for (int i = 0; i < MemoryCards.Length; i++)
        {
            StartCoroutine(Vanish(0.7f, MemoryCards[i], i * 0.8f));
        }
    }

    // 畫圖完成後的事件
    void RevealEvent()
    {
        // The 5 s shake started at 1.5 s would still be running at 5.3 s. Stopping it keeps two
        // coroutines from moving the camera at once.
        StopCoroutine(coroutine);

        GlobalAudioManager.SetSFXAndPlay("StoryZoneBoom");
        StoryEventFinished = true;
        GlobalGhostGirl.ToggleTriggeringAnimation(false);
        GlobalGameCharacter.PlayerAnimator.SetBool("HandOn", false);

        //相機震動
        StartCoroutine(ShakeCamera(0.666f, 0.5f));

        //爆發粒子
        foreach (var particle in particles)
        {
            particle.Play();
        }

        //畫出的圖會閃爍
        LeanTween.value(LightObj, 0, 20, 0.1f).setOnUpdate((float val) =>
        {
            LightObj.GetComponent<Light>().intensity = val;

        }).setLoopPingPong(1);

        //顯現卡片
        for (int i = 0; i < MemoryCards.Length; i++)
        {
            // Each card starts 0.8 s after the previous one: 0, 0.8, 1.6 s and so on.
            StartCoroutine(Reveal(0.7f, MemoryCards[i], i * 0.8f));
        }

        Invoke("VanishEvent", 10f);

        // Sets the energy the girl must hold before the next story event.
        GlobalGhostGirl.MaxEnergyQuantity = NextEnergyNeed;
        Invoke("NextStage", 5f);
    }

    public override void Interact()
    {
    }

    //開始相機震動
    void StartCameraShake()
    {
        StartCoroutine(coroutine);
    }

    //關閉相機震動
    void StopCameraShake()
    {
        StopCoroutine(coroutine);
    }

    //進入下個關卡
    void NextStage()
    {
        // The stage loaded is the owning ground's map ID plus one.
        GlobalGameState.SetNextStage(GroundOwner.MapID + 1, 0.5f);
    }

    //玩家進入互動範圍
    void OnTriggerEnter(Collider obj)
    {
        // The player is recognised only by its GameObject name, "Player".
        if (obj.gameObject.name == "Player")
        {
            PlayerInFront = true;
        }
    }

    //玩家離開互動範圍
    void OnTriggerExit(Collider obj)
    {
        if (obj.gameObject.name == "Player")
        {
            PlayerInFront = false;
        }
    }

    //相機震動
    IEnumerator ShakeCamera(float duration, float magnitude)
    {
        float elapsed = 0;
        Vector3 originalCamPos = Camera.main.transform.position;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / duration;
            // The damper stays 1 for the first 75% of the shake, then falls linearly to 0. At
            // 87.5%, 4 × 0.875 − 3 = 0.5, so the damper is 0.5.
            float damper = 1 - Mathf.Clamp(4 * percentComplete - 3, 0, 1);

            // map value to [-1, 1]
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;
            // X and Y are offset from the position captured at start. Z is taken from the camera's
            // current position.
            Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, Camera.main.transform.position.z);
            yield return null;
        }
    }

    //顯現
    IEnumerator Reveal(float damping, MeshRenderer render, float delay)
    {
        // Elapsed starts at minus the delay, so the clamped progress stays 0 until the delay has
        // passed. With damping 0.7 the fade then takes about 1.43 s.
        float elapsed = -delay;
        // Renderer.material gives this renderer its own material instance, so each card fades
        // separately.
        Material m = render.material;
        float i = 0;

        while (i < 1.0f)
        {
            elapsed += Time.deltaTime * damping;
            i = Mathf.Clamp01(elapsed);
            float alpha = Mathf.Lerp(0f, 1f, i);
            m.SetFloat("_MultAlpha", alpha);
            yield return null;
        }
    }

    //消失
    IEnumerator Vanish(float damping, MeshRenderer render, float delay)
    {
        // The mirror of Reveal: alpha runs from 1 to 0 with the same delay and damping timing.
        float elapsed = -delay;
        Material m = render.material;
        float i = 0;

        while (i < 1.0f)
        {
            elapsed += Time.deltaTime * damping;
            i = Mathf.Clamp01(elapsed);
            float alpha = Mathf.Lerp(1f, 0f, i);
            m.SetFloat("_MultAlpha", alpha);
            yield return null;
        }
    }
}
