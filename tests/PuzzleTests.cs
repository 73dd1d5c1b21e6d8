/*
 * Builds three puzzle stages in code, rain, highway and constructor, plays each through
 * ForestScene, and asserts on doors, lights, audio, saved progress and map IDs. The static
 * builders Trigger, Ground, Door and Ending assemble game objects. Each stage builder uses them to
 * wire its puzzle system to an EventGround, its doors and an ending. Play turns that ground into a
 * prefab, builds the scene around it and returns what scene.ReachStage gives back. Drag, ShutAt
 * and SwitchOffPast then advance the engine frame by frame, so they only work after Play has set
 * the scene field.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static ForestScene;

/// <summary>The rain, highway and constructor stages, reached by the walk through the forest.</summary>
public class PuzzleTests : GameTest
{
    /// <summary>
    /// Set by Play; Drag and every test read it, so Play must run first in each test.
    /// </summary>
    ForestScene scene;
    /// <summary>
    /// Built in Play; the constructor test asserts it stays hidden while the ending runs and shows
    /// only after the map changes.
    /// </summary>
    GameObject ratePanel;

    /// <summary>
    /// Static forwarder so the stage builders can stay static. The listed component types are the
    /// ones the builders later fetch with GetComponent, such as AudioSource.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, params System.Type[] types) => ForestScene.Make(name, parent, types);

    /// <summary>
    /// Reuses a BoxCollider if one exists, otherwise adds one, so a second call on the same object
    /// resizes rather than stacks. The width along X is x, and Y and Z are fixed at 2. Doors use 1,
    /// the highway ground 2 and endings 4.
    /// </summary>
    static void Trigger(GameObject go, float x)
    {
        BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(x, 2f, 2f);
    }

    /// <summary>
    /// A bare ground on map 1. Its trigger and both ghost look-at targets point at its own
    /// transform. Openables is a six-slot array that the rain and highway builders fill; the
    /// constructor builder replaces it.
    /// </summary>
    static EventGround Ground(EventGround.State state = EventGround.State.Main)
    {
        EventGround g = Make("Puzzle", null, typeof(AudioSource)).AddComponent<EventGround>();
        g.MapID = 1;
        g.EventGroundState = state;
        g.TriggerLocation = g.GhostRestLookAtPosition = g.GhostLookAtPosition = g.transform;
        g.Openables = new OpenableObject[6];
        return g;
    }

    /// <summary>
    /// Puts the ending 6 units ahead on local Z behind a 4-wide trigger, with a child Light and an
    /// inactive EventGirl. It is registered as g.EndingObj so tests reach it through the ground.
    /// </summary>
    static T Ending<T>(EventGround g) where T : EndingBehaviour
    {
        GameObject e = Make("Ending", g.transform);
        e.transform.localPosition = new Vector3(0f, 0f, 6f);
        T end = e.AddComponent<T>();
        Trigger(e, 4f);
        Make("Light", e.transform).AddComponent<Light>();
        end.GroundOwner = g;
        end.EventGirl = Make("EventGirl", e.transform, typeof(Animator));
        end.EventGirl.SetActive(false);
        end.EndingCameraTarget = e;
        g.EndingObj = end;
        return end;
    }

    /// <summary>
    /// Each door gets an Animator, an AudioSource, a Standard-shader renderer, a 1-wide trigger and
    /// itself as look target. The builders place six doors at x = -5 + 2i, that is -5, -3, -1, 1,
    /// 3, 5.
    /// </summary>
    static T Door<T>(Transform parent, float x) where T : OpenableObject
    {
        GameObject d = Make("Door", parent, typeof(Animator), typeof(AudioSource));
        d.transform.localPosition = new Vector3(x, 0f, 0f);
        d.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        Trigger(d, 1f);
        T door = d.AddComponent<T>();
        door.InteractionLookTarget = d;
        return door;
    }

    /// <summary>
    /// SavedProgress starts at 1; the highway and constructor tests expect 2 once their ending has
    /// run.
    /// </summary>
    EventGround Play(EventGround g)
    {
        PlayerPrefs.SetInt("SavedProgress", 1);
        scene = ForestScene.Build(Engine.MakePrefab(g.gameObject), ForestScene.DoorRowStage("Stage2", 2));
        // The rain test reads the Raining bool from this Animator.
        scene.GlobalLight.gameObject.AddComponent<Animator>();
        // The rain ending test expects this clip to be the main audio clip once the final map is
        // reached.
        scene.Audio.BGMs = scene.Audio.BGMs.Append(ForestScene.Clip("secretarea_loop")).ToArray();
        ratePanel = ForestScene.RatePanel();
        Engine.Step(Frame);
        return scene.ReachStage();
    }


    /// <summary>
    /// Maps y to a pointer at x 100 and screen y = 100 + 100y, so y = 1 gives (100, 200) and y = -1
    /// gives (100, 0). Each of the frames iterations sends OnDrag and then steps one frame. The
    /// stick is never released here; callers send OnPointerUp themselves.
    /// </summary>
    void Drag(float y, int frames)
    {
        PointerEventData ped = new PointerEventData { position = new Vector2(100f, 100f + 100f * y) };
        for (int i = 0; i < frames; i++)
        {
            scene.Stick.OnDrag(ped);
            Engine.Step(Frame);
        }
    }

    /// <summary>
    /// Six DoorRain doors with IDs 0 to 5 share one RainPuzzleSystem. A single particle system
    /// serves as storm sky, fog and ground water, and the ground's one AudioSource plays all four
    /// sounds. The ground starts in the RainPuzzle state.
    /// </summary>
    static EventGround RainStage()
    {
        EventGround g = Ground(EventGround.State.RainPuzzle);
        RainPuzzleSystem rain = g.gameObject.AddComponent<RainPuzzleSystem>();
        PuzzleHelper helper = g.gameObject.AddComponent<PuzzleHelper>();
        helper.System = rain;
        helper.GroundOwner = rain.GroundOwner = g;
        rain.StormSky = rain.Fog = rain.GroundWater = Make("Sky", g.transform).AddComponent<ParticleSystem>();
        rain.Rains = new[] { Make("Rain", g.transform).AddComponent<ParticleSystem>() };
        rain.Effects = new[] { rain.Rains[0] };
        rain.SFXThunder = rain.SFXDistbomb = rain.SFXRaining = rain.SFXDoorShatters = g.GetComponent<AudioSource>();
        rain.doors = new DoorRain[6];
        for (int i = 0; i < 6; i++)
        {
            DoorRain d = rain.doors[i] = Door<DoorRain>(g.transform, -5f + 2f * i);
            d.ID = i;
            d.GroundOwner = g;
            d.PuzzleSystem = rain;
            g.Openables[i] = d;
        }
        RainEndingBehaviour end = Ending<RainEndingBehaviour>(g);
        end.PuzzlePointer = rain;
        // The ending test finds the clone of this prefab, "LastLight(Clone)", at the player's
        // position.
        end.LastLightPrefab = Engine.MakePrefab(Make("LastLight"));
        return g;
    }

    /// <summary>
    /// Each door sits in its own Slot, so moving the slot moves the door, and tests read the slot's
    /// Z to see what the stick did. The limits test expects the slot's Z offset to stop at exactly
    /// -0.5 and 1.25, the MovementXLow and MovementXHigh values set here.
    /// </summary>
    static EventGround HighwayStage()
    {
        EventGround g = Ground();
        Highway road = g.gameObject.AddComponent<Highway>();
        road.GroundOwner = g;
        road.MovementXLow = -0.5f;
        road.MovementXHigh = 1.25f;
        road.HintObjects = new GameObject[6];
        // The ground gets a 2-wide trigger moved 2 units back on Z. The highway tests place the
        // player 2 units behind the ground before dragging.
        Trigger(g.gameObject, 2f);
        g.GetComponent<BoxCollider>().center = new Vector3(0f, 0f, -2f);
        for (int i = 0; i < 6; i++)
        {
            // HintObjects are prefabs Hint0 to Hint5; the reshuffle test expects each door's
            // NumberGO to become "Hint" + index + "(Clone)".
            road.HintObjects[i] = Engine.MakePrefab(Make("Hint" + i));
            Transform slot = Make("Slot", g.transform).transform;
            HighwayDoor d = Door<HighwayDoor>(slot, -5f + 2f * i);
            d.ID = i;
            d.GroundOwner = g;
            d.PuzzleSystem = road;
            d.NumberGO = Make("Hint" + i, slot);
            g.Openables[i] = d;
        }
        HighwayEnding end = Ending<HighwayEnding>(g);
        end.EventGirlMask = Make("Mask", end.transform);
        end.EndDoor = Make("EndDoor", end.transform);
        return g;
    }

    /// <summary>
    /// One Constructor at x = -4 with MaxEnergy 100 drives one DoorConstructor at x = 2. Openables
    /// and Interactibles become one-element arrays.
    /// </summary>
    static EventGround ConstructorStage()
    {
        EventGround g = Ground();
        Constructor c = Make("Machine", g.transform, typeof(AudioSource)).AddComponent<Constructor>();
        c.transform.localPosition = new Vector3(-4f, 0f, 0f);
        Trigger(c.gameObject, 1f);
        c.InteractionLookTarget = c.gameObject;
        c.MaxEnergy = 100f;
        c.Lights = new[] { Make("Lamp", c.transform) };
        c.Lights[0].AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        c.Effect = Make("Effect", c.transform).AddComponent<ParticleSystem>();
        c.ActivatedColor = Color.white;
        c.Door = Door<DoorConstructor>(g.transform, 2f);
        c.Door.GroundOwner = g;
        c.DoorSFXObj = c.Door.GetComponent<AudioSource>();
        // Frame and body share the door's renderer, so the one material carries the _ConstructY
        // and _ConstructColor values that SwitchOffPast reads.
        c.DoorFrameRenderer = c.DoorBodyRenderer = c.Door.GetComponent<MeshRenderer>();
        g.Openables = new OpenableObject[] { c.Door };
        g.Interactibles = new InteractiveObject[] { c };
        Ending<ConstructionEnding>(g).EventGirlMask = Make("Mask", g.EndingObj.transform);
        return g;
    }

    /// <summary>
    /// Activates the machine, then drags up one frame at a time until _ConstructY reaches share ×
    /// DoorHeight, capped at 900 frames (30 s). It releases the stick and expects the activated
    /// colour only for share above 0.965: 0.97 gives ActivatedColor, 0.94 gives DeactivatedColor.
    /// It then uses the machine and the door once more.
    /// </summary>
    Constructor SwitchOffPast(float share)
    {
        Constructor c = (Constructor)Play(ConstructorStage()).Interactibles[0];
        Use(scene.Player, c);
        Assert.True(c.Activated);
        // Fetched once; the loop and the colour check read this same material.
        Material m = c.DoorFrameRenderer.material;
        for (int i = 0; i < 900 && m.GetFloat("_ConstructY") < share * c.DoorHeight; i++)
        {
            Drag(1f, 1);
        }
        scene.Stick.OnPointerUp(null);
        Engine.Step(Frame);
        Assert.Equal(share > 0.965f ? c.ActivatedColor : c.DeactivatedColor, m.GetColor("_ConstructColor"));
        Use(scene.Player, c);
        Use(scene.Player, c.Door);
        return c;
    }

    [Fact]
    public void RainStageDarkensRainsAndItsEndingLeadsToTheFinalMapAndTheLastLight()
    {
        // While raining, the light intensity is 0.3. Opening all six doors in index order makes
        // the ending ready and stops the rain. Standing on the ending for 7 s reaches the final
        // map.
        EventGround g = Play(RainStage());
        Animator sky = scene.GlobalLight.GetComponent<Animator>();
        RainPuzzleSystem rain = g.GetComponent<RainPuzzleSystem>();
        Assert.True(sky.GetBool("Raining") && rain.Rains[0].isPlaying);
        Assert.Equal(0.3f, scene.GlobalLight.intensity);
        foreach (OpenableObject door in g.Openables)
        {
            Use(scene.Player, door);
        }
        Assert.True(g.Openables.All(d => d.IsOpen) && g.IsEndingReady);
        Assert.False(sky.GetBool("Raining") || rain.Rains[0].isPlaying);
        scene.Place(g.EndingObj.transform.position);
        Engine.Run(7f);
        Assert.Equal(scene.State.finalMapID, scene.State.CurrentMapID);
        Assert.Equal("secretarea_loop", scene.Audio.MainAudioSource.clip.name);
        Assert.Equal(scene.Player.transform.position, GameObject.Find("LastLight(Clone)").transform.position);
        Assert.False(g.EndingObj.gameObject.activeSelf);
    }

    [Fact]
    public void RainDoorsOpenInOrderAndLightningEvery32_5SecondsShutsThemByWind()
    {
        EventGround g = Play(RainStage());
        OpenableObject[] doors = g.Openables;
        // Door 1 before door 0 stays shut. Door 2 before door 1 shuts door 0 again. Only 0 then 1
        // leaves door 1 open.
        Use(scene.Player, doors[1]);
        Use(scene.Player, doors[0]);
        Assert.False(doors[1].IsOpen);
        Use(scene.Player, doors[2]);
        Assert.False(doors[0].IsOpen);
        Use(scene.Player, doors[0]);
        Use(scene.Player, doors[1]);
        Assert.True(doors[1].IsOpen);
        // The first strike comes 32.5 to 33 s of game time in. After 0.3 s more, every door is
        // shut with WindPush set. The next strike comes 32.4 to 32.6 s after the first.
        float strike = ShutAt(doors[1]);
        Assert.InRange(strike, 32.5f, 33f);
        Engine.Run(0.3f);
        Assert.True(doors.All(d => !d.IsOpen && d.Anim.GetBool("WindPush")));
        Use(scene.Player, doors[0]);
        Assert.InRange(ShutAt(doors[0]) - strike, 32.4f, 32.6f);
    }

    /// <summary>
    /// Steps up to 3000 frames (100 s at 1/30) while the door stays open and returns the game time
    /// when it shut. A door that never shuts yields the time after 100 s.
    /// </summary>
    float ShutAt(OpenableObject door)
    {
        for (int i = 0; i < 3000 && door.IsOpen; i++)
        {
            Engine.Step(Frame);
        }
        return Time.time;
    }

    [Fact]
    public void HighwayStickSlidesTheDoorsAndDoorFiveEndsTheStage()
    {
        EventGround g = Play(HighwayStage());
        HighwayEnding end = (HighwayEnding)g.EndingObj;
        Transform slot = g.Openables[0].transform.parent;
        float z = slot.position.z;
        // Two units behind the ground, inside its shifted trigger; three frames of full upward
        // drag must move the slot forward on Z.
        scene.Place(g.transform.position - new Vector3(0f, 0f, 2f));
        Drag(1f, 3);
        Assert.True(slot.position.z > z);
        scene.Stick.OnPointerUp(null);
        foreach (OpenableObject door in g.Openables)
        {
            // Opening all six in order makes the ending ready and hides every number hint. After 1
            // s EndDoor faces 10 degrees on Y. On the ending, the girl appears, and 5 s later the
            // map is 2 with SavedProgress 2.
            Use(scene.Player, door, 1.5f);
        }
        Assert.True(g.IsEndingReady);
        Assert.DoesNotContain(g.Openables, d => ((HighwayDoor)d).NumberGO.activeSelf);
        Engine.Run(1f);
        Assert.Equal(10f, end.EndDoor.transform.eulerAngles.y, 2);
        scene.Place(end.transform.position);
        Engine.Run(1f);
        Assert.True(end.EventGirl.activeSelf);
        Engine.Run(5f);
        Assert.Equal(2, scene.State.CurrentMapID);
        Assert.Equal(2, PlayerPrefs.GetInt("SavedProgress"));
    }

    [Fact]
    public void HighwayStickSlidesTheDoorsOnlyWithinTheLimits()
    {
        EventGround g = Play(HighwayStage());
        Transform slot = g.Openables[3].transform.parent;
        float z = slot.position.z;
        scene.Place(g.transform.position - new Vector3(0f, 0f, 2f));
        // Each 90-frame drag (3 s) is long enough to reach a stop. Weak and strong pushes
        // alternate across four swings, and both land on exactly +1.25 or -0.5, so drag size
        // changes only speed, never the limit.
        for (int swing = 0; swing < 4; swing++)
        {
            Drag(swing % 2 == 0 ? 0.3f : 1f, 90);
            Assert.Equal(1.25f, slot.position.z - z, 3);
            Drag(swing % 2 == 0 ? -1f : -0.7f, 90);
            Assert.Equal(-0.5f, slot.position.z - z, 3);
        }
    }

    [Fact]
    public void WrongHighwayDoorShutsAllAndReshufflesIdsAndNumberHints()
    {
        EventGround g = Play(HighwayStage());
        OpenableObject[] before = g.Openables.ToArray();
        // Door 2 after door 0 is wrong. Every door shuts and Openables is reordered, which
        // NotEqual checks element by element. Each door's ID then equals its new index, with the
        // matching hint clone under the same slot.
        Use(scene.Player, before[0]);
        Use(scene.Player, before[2]);
        Assert.DoesNotContain(before, d => d.IsOpen);
        Assert.NotEqual(before, g.Openables);
        for (int i = 0; i < 6; i++)
        {
            HighwayDoor d = (HighwayDoor)g.Openables[i];
            Assert.Equal(i, d.ID);
            Assert.Equal("Hint" + i + "(Clone)", d.NumberGO.name);
            Assert.Equal(d.transform.parent, d.NumberGO.transform.parent);
        }
    }

    [Fact]
    public void ConstructorSwitchedOffAbove95PercentOpensTheDoorAndEndsTheStage()
    {
        // Above the threshold, the door animator's Open bool is set and the ending is ready. The
        // rate panel stays hidden during the ending and shows once map 2 is loaded.
        Constructor c = SwitchOffPast(0.97f);
        ConstructionEnding end = (ConstructionEnding)c.Door.GroundOwner.EndingObj;
        Assert.True(c.Door.Anim.GetBool("Open") && end.GroundOwner.IsEndingReady);
        Engine.Run(1f);
        scene.Place(end.transform.position);
        Engine.Run(1f);
        Assert.True(end.EventGirl.activeSelf);
        Assert.False(ratePanel.activeSelf);
        Engine.Run(5f);
        Assert.Equal(2, scene.State.CurrentMapID);
        Assert.True(ratePanel.activeSelf);
    }

    [Fact]
    public void ConstructorSwitchedOffAtOrBelow95PercentKeepsTheDoorShut()
    {
        Constructor c = SwitchOffPast(0.94f);
        // The fill stops between 0.94 and 0.95 of DoorHeight, so a stop just past 0.94 leaves the
        // door shut and the ending not ready.
        Assert.InRange(c.DoorFrameRenderer.material.GetFloat("_ConstructY") / c.DoorHeight, 0.94f, 0.95f);
        Assert.False(c.Door.IsOpen || c.Door.GroundOwner.IsEndingReady);
    }
}
