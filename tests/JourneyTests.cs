/*
 * These tests drive the whole forest journey through ForestScene builds, stepping frames and
 * checking save keys, ghost states, energy and the progress of each stage. Helpers make energy
 * props and a story stage, and they open a door row in order. Several tests set PlayerPrefs before
 * Build, because the saved progress picks the stage the game starts at. The asserted start points
 * of z 20, 100 and 180 for stages 0, 1 and 2 step by 80.
 */
using System;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static ForestScene;

public class JourneyTests : GameTest
{
    static void Until(Func<bool> done)
    {
        // The 900-frame cap stops a condition that never comes true from hanging the test. The
        // later asserts then report the failure.
        for (int i = 0; i < 900 && !done(); i++) Engine.Step(Frame);
    }

    static PropEnergy Prop(float x, float z)
    {
        GameObject prop = ForestScene.Make("Prop", null, typeof(BoxCollider));
        prop.transform.position = new Vector3(x, 0f, z);
        prop.GetComponent<BoxCollider>().isTrigger = true;
        prop.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        ForestScene.Make("Glow", prop.transform).AddComponent<ParticleSystem>();
        // PropEnergy is added last, after the collider and the glow particle child already exist.
        return prop.AddComponent<PropEnergy>();
    }

    static bool Glows(PropEnergy prop)
    {
        // A prop counts as glowing while its child particle system is playing.
        return prop.GetComponentInChildren<ParticleSystem>().isPlaying;
    }

    static int Saved()
    {
        // When nothing has been saved yet, this returns 0.
        return PlayerPrefs.GetInt("SavedProgress");
    }

    static void OpenRow(ForestScene s, EventGround stage)
    {
        // The doors are used in array order, which is their ID order. After 3 s the ending must be
        // ready and lit to 4.2, and walking onto it with a further second lets it play.
        foreach (OpenableObject door in stage.Openables) Use(s.Player, door);
        Engine.Run(3f);
        Assert.True(stage.IsEndingReady);
        Assert.Equal(4.2f, stage.EndingObj.GetComponentInChildren<Light>().intensity, 2);
        s.Place(stage.EndingObj.transform.position);
        Engine.Run(1f);
    }

    /// <summary>Stages 0-1 door rows, stage 2 a Flashback stage with a Story01 door, stage 3 a door row; starts at stage 2 with one prop.</summary>
    static ForestScene StoryScene(out Story01 door, out PropEnergy prop)
    {
        GameObject root = ForestScene.Make("Story");
        EventGround ground = root.AddComponent<EventGround>();
        ground.MapID = 2;
        // The story stage is a Flashback ground. The story-door tests need the ghost to rest there
        // only when it has full energy.
        ground.EventGroundState = EventGround.State.Flashback;
        ground.TriggerLocation = ground.GhostRestLookAtPosition = ground.GhostLookAtPosition = root.transform;
        GameObject d = ForestScene.Make("StoryDoor", root.transform, typeof(Animator), typeof(AudioSource), typeof(BoxCollider));
        d.transform.localPosition = new Vector3(0f, 0f, 2f);
        d.GetComponent<BoxCollider>().isTrigger = true;
        // At 44100 Hz, 441000 samples last 10 s, so the door sound can still be playing 7 s after
        // the door is used.
        d.GetComponent<AudioSource>().clip = AudioClip.Create("storydoor", 441000, 1, 44100, false);
        door = d.AddComponent<Story01>();
        door.GroundOwner = ground;
        door.InteractionLookTarget = d;
        // The tests check that opening this door raises the ghost's maximum energy to this value
        // of 2.
        door.NextEnergyNeed = 2;
        door.SondHandler = ForestScene.Make("StorySound", root.transform, typeof(AudioSource)).AddComponent<StorySoundHandler>();
        door.LightObj = ForestScene.Make("StoryLight", root.transform, typeof(Light));
        door.MemoryCards = new[] { ForestScene.Make("Card0", root.transform).AddComponent<MeshRenderer>(), ForestScene.Make("Card1", root.transform).AddComponent<MeshRenderer>() };
        foreach (MeshRenderer card in door.MemoryCards) card.sharedMaterial = new Material(Shader.Find("Card"));
        PlayerPrefs.SetInt("SavedProgress", 2);
        // With progress saved as 2, the game starts at the story prefab, which is the middle of
        // the three stages.
        ForestScene s = ForestScene.Build(ForestScene.DoorRowStage("Stage1", 1), Engine.MakePrefab(root), ForestScene.DoorRowStage("Stage3", 3));
        // With a maximum of 1, a single prop fills the ghost's energy.
        s.GhostGirl.MaxEnergyQuantity = 1;
        prop = Prop(3f, 180f);
        Until(() => GameUtility.AllowUserInput);
        // Build spawned a copy, so the door is found again to reach the live component.
        door = UnityEngine.Object.FindObjectOfType<Story01>();
        return s;
    }

    /// <summary>Start at the saved stage, rest there (the camera looks at the ghost and keeps its smoothing), save the next stage, and a reload resumes there.</summary>
    [Fact]
    public void JourneyStartsAtSaveRestsAtStageAndReloadResumes()
    {
        PlayerPrefs.SetInt("SavedProgress", 1);
        ForestScene s = ForestScene.Build(ForestScene.DoorRowStage("Stage1", 1), ForestScene.DoorRowStage("Stage2", 2));
        EventInfo[] infos = GameObject.Find("PuzzleData").GetComponent<EventData>().EventInfos;
        Engine.Step(Frame);
        // A save of 1 puts the player at z 100 on the first frame. The ghost and camera start near
        // the same z.
        Assert.Equal(new Vector3(0f, 0f, 100f), s.Player.transform.position);
        Assert.InRange(s.Ghost.transform.position.z, 99f, 101f);
        Assert.InRange(s.Camera.transform.position.z, 99f, 101f);
        // The stage before the saved one counts as beaten, and the saved stage waits for its
        // event.
        Assert.Equal(MapState.Beated, infos[0].State);
        Assert.Equal(MapState.BeforeEvent, infos[1].State);
        Assert.Equal(4, s.GhostGirl.PointingCoord.z);
        Engine.Run(3f);
        Assert.True(s.Ghost.transform.parent.GetComponent<Animator>().GetBool("GhostPointing"));

        EventGround stage = s.ReachStage();
        Assert.Equal(GhostMovement.State.Resting, s.GhostGirl.GhostState);
        Assert.Equal("Stage1(Clone)", stage.name);
        Assert.Equal("puzzle", s.Audio.MainAudioSource.clip.name);
        Assert.Equal(0.7f, s.GlobalLight.intensity);
        Engine.Run(5f);
        // After resting for 5 s, the camera's follow smoothing is 3.
        Assert.Equal(3f, s.Camera.GetComponent<CameraFollow>().Smooth);

        s.State.SetNextStage(2, 0.5f);
        // SetNextStage writes the save at once. The ghost goes back to pointing and the global
        // light returns from 0.7 to 1.
        Assert.Equal(2, Saved());
        Assert.Equal(GhostMovement.State.Pointing, s.GhostGirl.GhostState);
        Assert.Equal(1f, s.GlobalLight.intensity);

        // The handler rebuilds the same two stages when the scene loads, so the asserts after the
        // two frames read the new scene.
        SceneManager.sceneLoaded += (scene, mode) => s = ForestScene.Build(ForestScene.DoorRowStage("Stage1", 1), ForestScene.DoorRowStage("Stage2", 2));
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        Engine.Step(Frame);
        Engine.Step(Frame);
        infos = GameObject.Find("PuzzleData").GetComponent<EventData>().EventInfos;
        Assert.Equal(2, s.State.CurrentMapID);
        // The reload resumes at the saved stage 2, at z 180, and the stage before it is marked
        // beaten.
        Assert.Equal(new Vector3(0f, 0f, 180f), s.Player.transform.position);
        Assert.Equal(MapState.Beated, infos[1].State);
    }

    /// <summary>Rule: a save of another scene (the girl room's -1) is not read; the forest starts at stage 0 and saves itself.</summary>
    [Fact]
    public void SaveOfAnotherSceneIsNotRead()
    {
        PlayerPrefs.SetInt("SavedScene", 3);
        PlayerPrefs.SetInt("SavedProgress", -1);
        ForestScene s = ForestScene.Build();
        Engine.Step(Frame);
        // Under these keys the game starts at stage 0 at z 20. It then saves both keys as 0.
        Assert.Equal(0, s.State.CurrentMapID);
        Assert.Equal(new Vector3(0f, 0f, 20f), s.Player.transform.position);
        Assert.Equal(0, PlayerPrefs.GetInt("SavedScene"));
        Assert.Equal(0, Saved());
    }

    /// <summary>Props near the ghost glow, far ones do not; Space at a prop feeds the ghost one energy.</summary>
    [Fact]
    public void EnergyPropFeedsGhost()
    {
        ForestScene s = ForestScene.Build();
        // The near prop sits 3 units from the start point at z 20, and the far one lies 40 units
        // away in z.
        PropEnergy near = Prop(3f, 20f), far = Prop(0f, -20f);
        Until(() => GameUtility.AllowUserInput);
        // The extra 0.6 s gives the near prop time to start glowing.
        Engine.Run(0.6f);
        Assert.True(Glows(near));
        Assert.False(Glows(far));
        Use(s.Player, near);
        Assert.Equal(1, s.GhostGirl.EnergyQuantity);
        Assert.True(s.GhostGirl.EnergyActivatedVFX.isPlaying);
        Assert.Equal("energyconsume", s.Audio.SFXAudioSource.clip.name);
    }

    /// <summary>Rule: a prop feeds once; at full energy no prop glows and a prop adds nothing past the maximum.</summary>
    [Fact]
    public void EnergyNeverPassesMaximum()
    {
        ForestScene s = ForestScene.Build();
        s.GhostGirl.MaxEnergyQuantity = 2;
        PropEnergy a = Prop(3f, 20f), b = Prop(-3f, 20f), c = Prop(0f, 24f);
        Until(() => GameUtility.AllowUserInput);
        Use(s.Player, a);
        // Using the same prop twice adds only one energy.
        Use(s.Player, a);
        Assert.Equal(1, s.GhostGirl.EnergyQuantity);
        // Prop c still glows while energy is below the maximum of 2.
        Assert.True(Glows(c));
        Use(s.Player, b);
        Assert.Equal(2, s.GhostGirl.EnergyQuantity);
        // Once energy reaches the maximum, c stops glowing, and using it leaves energy at 2.
        Assert.False(Glows(c));
        Use(s.Player, c);
        Assert.Equal(2, s.GhostGirl.EnergyQuantity);
    }

    /// <summary>With full energy on a story map the ghost rests, and Space at the door opens it, reveals the cards, clears energy, goes on.</summary>
    [Fact]
    public void StoryDoorWithFullEnergyOpensAndGoesOn()
    {
        ForestScene s = StoryScene(out Story01 door, out PropEnergy prop);
        // One prop fills the ghost's energy. The player then moves until the ghost reaches the
        // Triggering state, and the light dims to 0.7.
        Use(s.Player, prop);
        s.Place(new Vector3(0f, 0f, 236f));
        Until(() => s.GhostGirl.GhostState == GhostMovement.State.Triggering);
        Assert.Equal(0.7f, s.GlobalLight.intensity);

        Use(s.Player, door);
        // Using the door spends all energy, stops the energy effect and blocks input while the
        // story plays.
        Assert.Equal(0, s.GhostGirl.EnergyQuantity);
        Assert.False(s.GhostGirl.EnergyActivatedVFX.isPlaying);
        Assert.False(GameUtility.AllowUserInput);
        Engine.Run(7f);
        Assert.True(door.GetComponent<Animator>().GetBool("Open"));
        Assert.True(door.GetComponent<AudioSource>().isPlaying);
        foreach (MeshRenderer card in door.MemoryCards) Assert.Equal(1f, card.material.GetFloat("_MultAlpha"));
        // After 7 s the door is open and playing, both cards show alpha 1 and the maximum energy
        // has become 2.
        Assert.Equal(2, s.GhostGirl.MaxEnergyQuantity);
        Engine.Run(3f);
        // Three more seconds move the game on to map 3, save it and set the ghost pointing again.
        Assert.Equal(3, s.State.CurrentMapID);
        Assert.Equal(3, Saved());
        Assert.Equal(GhostMovement.State.Pointing, s.GhostGirl.GhostState);
    }

    /// <summary>Rule: without full energy the ghost does not rest at a story stage and the door does nothing.</summary>
    [Fact]
    public void StoryDoorWithoutFullEnergyDoesNothing()
    {
        ForestScene s = StoryScene(out Story01 door, out _);
        s.Place(new Vector3(0f, 0f, 236f));
        Engine.Run(8f);
        // With no energy, 8 s near the stage leave the ghost pointing and no stage current, and
        // the light stays at 1.
        Assert.Equal(GhostMovement.State.Pointing, s.GhostGirl.GhostState);
        Assert.Null(s.State.CurrentEventStage);
        Assert.Equal(1f, s.GlobalLight.intensity);
        Use(s.Player, door);
        Engine.Run(6f);
        // The door then ignores Use. After 6 s it is still shut, its story is unfinished, input is
        // allowed and the map is still 2.
        Assert.False(door.GetComponent<Animator>().GetBool("Open"));
        Assert.False(door.StoryEventFinished);
        Assert.True(GameUtility.AllowUserInput);
        Assert.Equal(2, s.State.CurrentMapID);
    }

    /// <summary>Doors in ID order open, ID 5 readies the ending and lights it; walking in plays it and the next stage begins.</summary>
    [Fact]
    public void DoorRowInOrderPlaysEndingAndNextStage()
    {
        ForestScene s = ForestScene.Build(ForestScene.DoorRowStage("Stage1", 1));
        EventGround stage = s.ReachStage();
        OpenRow(s, stage);
        foreach (OpenableObject door in stage.Openables) Assert.True(door.Anim.GetBool("Open"));
        // The mask of the door-row ending is shown once the ending has played.
        Assert.True(((DoorStage2EndingBehaviour)stage.EndingObj).EventGirlMask.activeSelf);
        Assert.True(stage.StageFinished);
        // After the ending, the current map and the save are both 1 and the ghost is pointing.
        Assert.Equal(1, s.State.CurrentMapID);
        Assert.Equal(1, Saved());
        Assert.Equal(GhostMovement.State.Pointing, s.GhostGirl.GhostState);
    }

    /// <summary>Rule: a door tried out of order stays shut and shuts every open door.</summary>
    [Fact]
    public void WrongDoorShutsAllOpenDoors()
    {
        ForestScene s = ForestScene.Build();
        EventGround stage = s.ReachStage();
        Use(s.Player, stage.Openables[0]);
        Use(s.Player, stage.Openables[1]);
        Assert.True(stage.Openables[1].IsOpen);
        // Door 3 is used out of order after doors 0 and 1 have opened. Every door shuts and the
        // ending is not readied.
        Use(s.Player, stage.Openables[3]);
        foreach (OpenableObject door in stage.Openables)
        {
            Assert.False(door.IsOpen);
            Assert.False(door.Anim.GetBool("Open"));
        }
        Assert.False(stage.IsEndingReady);
    }

    /// <summary>The door row with Stage1EndingBehaviour as its ending, leading to the final map, which is not saved.</summary>
    [Fact]
    public void Stage1EndingGoesToFinalMapUnsaved()
    {
        GameObject row = ForestScene.DoorRowStage("Stage1", 1);
        EventGround ground = row.GetComponent<EventGround>();
        DoorStage2EndingBehaviour old = (DoorStage2EndingBehaviour)ground.EndingObj;
        Stage1EndingBehaviour ending = old.gameObject.AddComponent<Stage1EndingBehaviour>();
        ending.GroundOwner = ground;
        ending.EventGirl = old.EventGirl;
        ending.EventGirlMask = old.EventGirlMask;
        ending.EndingCameraTarget = old.EndingCameraTarget;
        // The old ending is removed at once so the row holds only the Stage1 ending when Build
        // copies it. Its links were carried over first.
        UnityEngine.Object.DestroyImmediate(old);
        ground.EndingObj = ending;
        PlayerPrefs.SetInt("SavedProgress", 1);
        ForestScene s = ForestScene.Build(row);
        // finalMapID is set to 2, so this ending leads to the final map.
        s.State.finalMapID = 2;
        EventGround stage = s.ReachStage();
        OpenRow(s, stage);
        Stage1EndingBehaviour played = (Stage1EndingBehaviour)stage.EndingObj;
        Assert.True(played.EventGirlMask.activeSelf);
        Engine.Run(1f);
        // One second after the ending the event girl has been destroyed. The == check uses Unity's
        // null comparison for destroyed objects.
        Assert.True(played.EventGirl == null);
        Assert.True(stage.StageFinished);
        Assert.Equal(2, s.State.CurrentMapID);
        // The map moves on to 2 but the save stays at 1, and the ghost is left resting.
        Assert.Equal(1, Saved());
        Assert.Equal(GhostMovement.State.Resting, s.GhostGirl.GhostState);
    }
}
