/*
 * Moves the player through a scene's chain of map events. On start it reads the saved progress
 * index, marks every earlier event as beaten, and places the character, ghost and camera behind
 * the current event. SetNextStage advances CurrentMapID, saves progress unless the target is
 * finalMapID, and calls StartJourney. StartJourney computes the area bound around the current
 * event, starts the ghost pointing, and sets music and energy for travelling. EndJourney finds the
 * spawned stage for the current map and switches audio and energy by that stage's state.
 * StartJourney later reads the stage EndJourney stored to decide whether after-rain music plays.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Random = UnityEngine.Random;
using System.Collections.Generic;

/// <summary>
/// Inherits the lazily cached Global… lookups from MonoBehaviourHelper.
/// </summary>
public class GameState : MonoBehaviourHelper
{

    [HideInInspector]
    public int CurrentMapID;
    [HideInInspector]
    public PlaceBound CurrentPlaceBound;
    public EventGround CurrentEventStage;

    [HideInInspector]
    public float CurrentAreaRatio;
    public GameObject ScreenFadeIn;
    public GameObject ScreenFadeOut;

    public AudioClip[] StoryZoneSound;

    /// <summary>
    /// Map index at which StartJourney does nothing and SetNextStage skips saving. The Inspector
    /// value overrides 13.
    /// </summary>
    public int finalMapID = 13;

    [HideInInspector]
    public List<GameObject> PropEnergyArray = new List<GameObject>();

    // Use this for initialization
    void Start()
    {

        // 初始化 地圖
        if (GameData.Instance)
        {
            CurrentMapID = GameData.Instance.GetProgressID();
            // With no progress yet, progress 0 is saved together with the active scene's build
            // index.
            if (CurrentMapID == 0)
                GameData.Instance.SaveData(SceneManager.GetActiveScene().buildIndex, 0);

            // Every event index below the saved one counts as beaten, e.g. progress 3 marks events
            // 0, 1 and 2.
            for (int i = 0; i < CurrentMapID; i++)
            {
                GlobalPuzzleData.EventInfos[i].State = MapState.Beated;
            }

            Vector3 position = EventData.GetEventWorldPosition(GlobalPuzzleData.EventInfos[CurrentMapID].Coord); // 將事件格座標轉換回世界座標
            // Start 60 units back along z from the event's world position.
            position = new Vector3(position.x, position.y, position.z - 60f);

            GlobalGameCharacter.gameObject.transform.position = position; // 位置轉換
            GlobalGhostGirl.gameObject.transform.position = position;

            GlobalCamera.gameObject.transform.position = position;
        }



        ScreenFadeOut.GetComponent<ScreenFader>().FadeOut(); // 初始畫面(淡入效果)
        GlobalAudioManager.SetSFXAndPlay(GlobalAudioManager.ForestDreamStartSFX); // 播放聲音(森林夢境_啟動)聲音
        // Input stays locked for 4.2 s, longer than the 2.75 s pointing delay passed on the next
        // line.
        GlobalGameCharacter.StopInputAndResetIn(4.2f); // 限制角色動作
        StartJourney(2.75f); // 開啟遊戲
    }

    public void SetNextStage(int MapID, float DelayLookAtTime)
    {
        // A call with the current MapID is ignored, so nothing is re-saved or restarted.
        if (CurrentMapID != MapID)
        {
            GlobalPuzzleData.EventInfos[CurrentMapID].State = MapState.Beated;
            if (MapID != finalMapID)
            {
                if (GameData.Instance)
                    GameData.Instance.SaveData(SceneManager.GetActiveScene().buildIndex, MapID);
            }
            CurrentMapID = MapID;
            StartJourney(DelayLookAtTime);
            GlobalAudioManager.AnimalSFXSource.RestartAnimaSound();
        }
    }

    private void StartJourney(float DelayLookAtTime)
    {

        // On the final map no bound, pointing, audio or energy setup happens.
        if (CurrentMapID == finalMapID)
            return;

        CurrentAreaRatio = 0.18f;
        // The ratio is reset to 0.18 each journey, but map 12 uses a wider 0.26.
        if (CurrentMapID == 12)
            CurrentPlaceBound = EventData.GetEventPlaceBound(GlobalPuzzleData.EventInfos[CurrentMapID].Coord, 0.26f);
        else
            CurrentPlaceBound = EventData.GetEventPlaceBound(GlobalPuzzleData.EventInfos[CurrentMapID].Coord, GlobalGameState.CurrentAreaRatio);

        // 開始指向
        GlobalGhostGirl.StartPointing(DelayLookAtTime);

        // CurrentEventStage is set by EndJourney. After a rain puzzle it is kept, and the
        // after-rain BGM starts 0.315 s later. Invoke uses the method name, so renaming
        // StartAfterRainBGM breaks this.
        if (CurrentEventStage && CurrentEventStage.EventGroundState == EventGround.State.RainPuzzle)
        {
            Invoke("StartAfterRainBGM", 0.315f);
        }
        else
        {
            float delter = 0.5f;
            GlobalAudioManager.ToggleVolumeDown(delter);
            GlobalAudioManager.ToggleAmbienceVolumeUp(delter);
            CurrentEventStage = null;
        }

        // 初始化打完一個事件後的能量值
        GlobalEnergyManager.ApplyJourneyVariables();
    }

    private void StartAfterRainBGM()
    {
        float delter = 0.2f;
        GlobalAudioManager.SetBGMAndPlay(GlobalAudioManager.AfterRainBGM);
        GlobalAudioManager.ToggleVolumeUp(delter);
    }

    public void EndJourney(float DelayBeforeRest)
    {

        GlobalGhostGirl.StartResting(DelayBeforeRest);
        // Relies on the current map's prefab having an active instance under Unity's default
        // "(Clone)" name.
        CurrentEventStage = GameObject.Find(GlobalPuzzlePoolManager.Prefabs[CurrentMapID].name + "(Clone)").GetComponent<EventGround>();
        if (CurrentEventStage.EventGroundState == EventGround.State.Main)
        {
            float delter = 0.32f;
            GlobalAudioManager.SetBGMAndPlay(GlobalAudioManager.PuzzleMainBGM);
            GlobalAudioManager.ToggleVolumeUp(delter);
            GlobalAudioManager.ToggleAmbienceVolumeDown(delter);

            GlobalEnergyManager.ApplyEventDistVariables();
        }
        else if (CurrentEventStage.EventGroundState == EventGround.State.Flashback)
        {
            float delter = 0.3f;
            GlobalAudioManager.ToggleAmbienceVolumeDown(delter);
            GlobalEnergyManager.ApplyEventDistVariables();
        }
        else if (CurrentEventStage.EventGroundState == EventGround.State.RainPuzzle)
        {
            float delter = 0.5f;

            GlobalAudioManager.SetBGMAndPlay(GlobalAudioManager.RainPuzzleBGM);
            GlobalAudioManager.ToggleAmbienceVolumeDown(delter);
            // Raises music by 0.5 but no higher than 0.66666.
            GlobalAudioManager.ToggleVolumeUpWithLimit(delter, 0.66666f);
            GlobalEnergyManager.ApplyRainVariables();
        }
    }
}
