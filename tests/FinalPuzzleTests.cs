// Divided world, minds, last puzzle and light trail: each as the scene joins it, then its rules.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using StandIn;
using Xunit;
using static ForestScene;

/// <summary>
/// Each test builds its puzzle from plain objects, runs the engine for set times and then checks
/// animator bools, light intensities and material floats. Times passed to Engine.Run are the waits
/// the game needs before each asserted result.
/// </summary>
public class FinalPuzzleTests : GameTest
{
    /// <summary>
    /// The object sits at local (x, 0, z) under parent, or at that world point when parent is null,
    /// as LastPuzzle passes. It carries a trigger BoxCollider that is a cube with side size.
    /// </summary>
    static GameObject Trigger(string name, Transform parent, float x, float z, float size)
    {
        GameObject go = ForestScene.Make(name, parent, typeof(BoxCollider));
        go.transform.localPosition = new Vector3(x, 0f, z);
        go.GetComponent<BoxCollider>().isTrigger = true;
        go.GetComponent<BoxCollider>().size = Vector3.one * size;
        return go;
    }

    /// <summary>
    /// Presetting the float lets a test tell a value the game wrote from the start value, such as
    /// the lantern glow rising from 0.1 to 2.
    /// </summary>
    static Material Mat(string property, float value)
    {
        Material material = new Material(Shader.Find("Standard"));
        material.SetFloat(property, value);
        return material;
    }

    /// <summary>
    /// All three look-at transforms point at one "Rest" child, so the ghost has a place to rest and
    /// look at without any further setup.
    /// </summary>
    static EventGround Stage(string name)
    {
        EventGround ground = ForestScene.Make(name).AddComponent<EventGround>();
        ground.MapID = 1;
        ground.TriggerLocation = ground.GhostRestLookAtPosition = ground.GhostLookAtPosition = ForestScene.Make("Rest", ground.transform).transform;
        return ground;
    }

    /// <summary>
    /// Progress is saved as 1 before Build so the game starts at this stage. After one frame and
    /// ReachStage, a second of running lets the arrival settle. The stage passed in is only the
    /// template for a prefab. Tests must therefore look components up again under the returned
    /// ground, as happens for the lantern and the men door.
    /// </summary>
    static ForestScene Reach(EventGround stage, out EventGround ground)
    {
        PlayerPrefs.SetInt("SavedProgress", 1);
        ForestScene scene = ForestScene.Build(Engine.MakePrefab(stage.gameObject));
        Engine.Step(Frame);
        ground = scene.ReachStage();
        Engine.Run(1f);
        return scene;
    }

    static ForestScene LitDividedWorld(out EventGround ground, out DividedWorldLantern lantern)
    {
        EventGround stage = Stage("Divided");
        Transform root = stage.transform;
        // The one gate animator is shared by the lantern and the divide manager, so the tests see
        // both of them open or shut the same "Open" bool.
        Animator gate = ForestScene.Make("Gate", root, typeof(AudioSource)).AddComponent<Animator>();
        DividedWorldLantern lamp = Trigger("Lantern", root, 0f, 0f, 2f).AddComponent<DividedWorldLantern>();
        lamp.Light = ForestScene.Make("Glow", lamp.transform, typeof(MeshRenderer));
        // The glow starts at _MultColor 0.1 and the real light starts at 0. The dim-state asserts
        // later expect these exact values back.
        lamp.Light.GetComponent<MeshRenderer>().sharedMaterial = Mat("_MultColor", 0.1f);
        lamp.RealLight = ForestScene.Make("RealLight", lamp.transform).AddComponent<Light>();
        lamp.RealLight.intensity = 0f;
        lamp.DoorAnim = gate;
        lamp.InteractionLookTarget = lamp.gameObject;
        lamp.DoorSound = gate.GetComponent<AudioSource>();
        stage.Interactibles = new InteractiveObject[] { lamp };
        ViewDivideManager divide = Trigger("DivideZone", root, 0f, 8f, 4f).AddComponent<ViewDivideManager>();
        // This size replaces the 4-unit cube that Trigger set. The zone now spans local x from -6
        // to 6 at z 8, so the player spots at x 3 and x -3 both fall inside it.
        divide.GetComponent<BoxCollider>().size = new Vector3(12f, 2f, 4f);
        divide.ViewDivider = ForestScene.Make("Divider", root);
        // The divider stands at local x 3. The tests put the player at x 3, where the gate stays
        // open, or at x -3, where the lantern goes dark.
        divide.ViewDivider.transform.localPosition = new Vector3(3f, 0f, 8f);
        divide.DoorAnim = gate;
        divide.DoorSound = gate.GetComponent<AudioSource>();
        divide.LanternA = lamp;
        divide.GroundOwner = stage;
        DividedEndingInit end = Trigger("End", root, 0f, 14f, 2f).AddComponent<DividedEndingInit>();
        end.GroundOwner = stage;
        end.VideDivideManager = divide;
        end.DoorAnim = ForestScene.Make("EndDoor", root).AddComponent<Animator>();
        end.GateBlocker = ForestScene.Make("GateBlocker", root);
        DividedEndingBehaviour ending = Trigger("Ending", root, 0f, 20f, 2f).AddComponent<DividedEndingBehaviour>();
        // The ending's light starts at 0, so a later intensity of 4.2 shows that the game lit the
        // ending.
        ForestScene.Make("DoorLight", ending.transform).AddComponent<Light>().intensity = 0f;
        ending.GroundOwner = stage;
        stage.EndingObj = ending;

        ForestScene scene = Reach(stage, out ground);
        // The lantern is lit through Use and given 0.5 s. Every divided-world test therefore
        // starts with the gate open.
        lantern = ground.GetComponentInChildren<DividedWorldLantern>();
        Use(scene.Player, lantern);
        Engine.Run(0.5f);
        return scene;
    }

    [Fact]
    public void DividedWorld_LitLanternOpensGateAndReachingEndStartsEnding()
    {
        ForestScene scene = LitDividedWorld(out EventGround stage, out DividedWorldLantern lantern);
        Assert.True(lantern.DoorAnim.GetBool("Open"));
        // A lit lantern brings the real light to 5 and the glow to 2.
        Assert.Equal(5f, lantern.RealLight.intensity, 3);
        Assert.Equal(2f, lantern.Light.GetComponent<Renderer>().material.GetFloat("_MultColor"));

        // Standing in the zone at the divider's x of 3 for 1.5 s leaves the gate open.
        scene.Place(stage.transform.position + new Vector3(3f, 0f, 8f));
        Engine.Run(1.5f);
        Assert.True(lantern.DoorAnim.GetBool("Open"));

        DividedEndingInit end = stage.GetComponentInChildren<DividedEndingInit>();
        scene.Place(end.transform.position);
        Engine.Run(1f);
        // Reaching the end trigger with the lantern still lit readies the ending. It also opens
        // the end door, hides the blocker and raises the ending light from 0 to 4.2.
        Assert.True(stage.IsEndingReady);
        Assert.True(end.DoorAnim.GetBool("Open"));
        Assert.False(end.GateBlocker.activeSelf);
        Assert.Equal(4.2f, stage.EndingObj.GetComponentInChildren<Light>().intensity, 3);
    }

    [Fact]
    public void DividedWorld_DividerPassingLanternShutsGateAndDimsItSoEndStartsOnlyOnceRelit()
    {
        ForestScene scene = LitDividedWorld(out EventGround stage, out DividedWorldLantern lantern);
        // At x -3 in the zone, 1.5 s is enough to shut the gate and unlight the lantern. The
        // lights go back to their start values of 0 and 0.1.
        scene.Place(stage.transform.position + new Vector3(-3f, 0f, 8f));
        Engine.Run(1.5f);
        Assert.False(lantern.DoorAnim.GetBool("Open"));
        Assert.False(lantern.Lighted);
        Assert.Equal(0f, lantern.RealLight.intensity, 3);
        Assert.Equal(0.1f, lantern.Light.GetComponent<Renderer>().material.GetFloat("_MultColor"), 3);

        DividedEndingInit end = stage.GetComponentInChildren<DividedEndingInit>();
        scene.Place(end.transform.position);
        Engine.Run(1f);
        // The end trigger does nothing while the lantern is dark. The ending is not readied, the
        // end door stays shut and the blocker stays active.
        Assert.False(stage.IsEndingReady);
        Assert.False(end.DoorAnim.GetBool("Open"));
        Assert.True(end.GateBlocker.activeSelf);

        Use(scene.Player, lantern);
        Engine.Run(0.5f);
        Assert.True(lantern.Lighted);
        Assert.True(lantern.DoorAnim.GetBool("Open"));
        // After relighting, a return to x -3 darkens the lantern again within 0.1 s.
        scene.Place(stage.transform.position + new Vector3(-3f, 0f, 8f));
        Engine.Run(0.1f);
        Assert.False(lantern.Lighted);
        // The lantern is relit once more before the player goes to the end. The end trigger then
        // works, which shows the trigger looks at whether the lantern is lit when the player
        // arrives.
        Use(scene.Player, lantern, 0.4f);
        Assert.True(lantern.Lighted);
        scene.Place(end.transform.position);
        Engine.Run(1f);
        Assert.True(stage.IsEndingReady);
    }

    [Fact]
    public void Minds_DoorShowsMindsAndEachCarriedMindTurnsGirlDoorUntilEnding()
    {
        EventGround stage = Stage("Minds");
        Transform root = stage.transform;
        MenDoorController men = Trigger("MenDoor", root, 0f, 0f, 2f).AddComponent<MenDoorController>();
        men.gameObject.AddComponent<Animator>();
        men.gameObject.AddComponent<AudioSource>();
        men.GroundOwner = stage;
        men.InteractionLookTarget = men.gameObject;
        GirlDoorController girl = ForestScene.Make("GirlDoor", root, typeof(AudioSource)).AddComponent<GirlDoorController>();
        // The girl door is placed away from the men door. Only its local y angle is asserted,
        // after each mind is delivered.
        girl.transform.localPosition = new Vector3(8f, 0f, 4f);
        girl.CameraTarget = ForestScene.Make("GirlDoorView", girl.transform);
        men.GirlDoorTransform = girl.gameObject;
        men.Minds = ForestScene.Make("Minds", root);
        CarriableMind[] minds = new CarriableMind[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject mind = ForestScene.Make("MindSource" + (i + 1), men.Minds.transform, typeof(SphereCollider), typeof(MeshRenderer));
            // The three minds sit at local x -4, 0 and 4 at z 5. Each has an opacity-1 material
            // and a light that starts at 0.
            mind.transform.localPosition = new Vector3(-4f + 4f * i, 0f, 5f);
            mind.GetComponent<MeshRenderer>().sharedMaterial = Mat("_Opacity", 1f);
            ForestScene.Make("MindLight", mind.transform).AddComponent<Light>().intensity = 0f;
            minds[i] = mind.AddComponent<CarriableMind>();
        }
        // The minds are hidden until the men door opens, which the asserts after Use check.
        men.Minds.SetActive(false);
        // The links set the carry order: FirstMind is MindSource3, Mind2 is MindSource2 and Mind3
        // is MindSource1. The loop below carries them in that order.
        men.FirstMind = minds[2];
        girl.Mind2 = minds[1];
        girl.Mind3 = minds[0];
        stage.Openables = new OpenableObject[] { men };
        stage.Carriables = minds;
        stage.EndingObj = ForestScene.Make("Ending", root).AddComponent<EndingBehaviour>();
        stage.EndingObj.transform.localPosition = new Vector3(0f, 0f, 20f);
        stage.EndingObj.GroundOwner = stage;

        ForestScene scene = Reach(stage, out EventGround ground);
        men = ground.GetComponentInChildren<MenDoorController>();
        Use(scene.Player, men);
        Engine.Run(1.5f);
        Assert.True(men.IsOpen);
        Assert.True(men.Minds.activeSelf);
        // Opening the men door shows the minds and lifts their light from 0 to 2.2.
        Assert.Equal(2.2f, men.Minds.GetComponentInChildren<Light>().intensity, 3);

        Transform girlDoor = ground.GetComponentInChildren<GirlDoorController>().transform;
        // These are the girl door's expected y angles after the first, second and third delivered
        // mind.
        float[] angles = { 345f, 333f, 282f };
        GameObject behind = GameObject.Find("MindSource3");
        // With the player one unit past MindSource3 in +z, pressing Space attaches no joint. The
        // carrying below goes through Use instead.
        scene.Player.transform.position = behind.transform.position + Vector3.forward;
        Press(KeyCode.Space);
        Engine.Run(0.5f);
        Assert.Null(behind.GetComponent<FixedJoint>());
        for (int i = 0; i < 3; i++)
        {
            GameObject mind = GameObject.Find("MindSource" + (3 - i));
            Assert.False(ground.IsEndingReady);
            Use(scene.Player, mind.transform);
            // Carrying means a FixedJoint from the mind to the player's Rigidbody and the
            // OnCarryStuff animator bool set to true.
            Assert.Same(scene.Player.GetComponent<Rigidbody>(), mind.GetComponent<FixedJoint>().connectedBody);
            Assert.True(scene.Player.GetComponent<Animator>().GetBool("OnCarryStuff"));
            // Moving the mind onto the men door delivers it. After 3 s the girl door has turned to
            // the next angle and the mind has been destroyed. The == check uses Unity's overloaded
            // comparison, under which a destroyed object equals null.
            mind.transform.position = men.transform.position;
            Engine.Run(3f);
            Assert.Equal(angles[i], girlDoor.localEulerAngles.y, 1);
            Assert.True(mind == null);
        }
        // The ending is readied only after the third mind; the loop asserts it was not ready
        // before each carry.
        Assert.True(ground.IsEndingReady);
    }

    /// <summary>
    /// The scene is built by hand, without ForestScene.Build. It has a player in Ending control
    /// mode driven by a joystick, a main camera and a GameStateLastPuzzle holding four mirror
    /// doors.
    /// </summary>
    static DoorFinalMirror[] LastPuzzle(out GameObject player, out GameStateLastPuzzle state)
    {
        ThirdPersonMobileControl stick = ForestScene.MakeStick<ThirdPersonMobileControl>("Joystick");
        player = ForestScene.Make("Player");
        player.AddComponent<ThirdPersonCharacter>().CameraTarget = ForestScene.Make("CameraTarget", player.transform);
        ThirdPersonUserControl control = player.AddComponent<ThirdPersonUserControl>();
        control.MobileControllerAxis = stick;
        control.ControlType = ThirdPersonUserControl.ControlMode.Ending;
        ForestScene.Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        state = ForestScene.Make("GameState", null, typeof(AudioSource)).AddComponent<GameStateLastPuzzle>();
        // At 44100 Hz, 44100 * 80 samples make an 80-second mono clip. Its volume is what the
        // phase-one test watches fade out.
        state.GetComponent<AudioSource>().clip = AudioClip.Create("phase01", 44100 * 80, 1, 44100, false);
        state.SFXDoorHandle = ForestScene.Clip("door_handle");
        state.Door_OpeningAutomatic = ForestScene.Clip("Door_OpeningAutomatic");
        state.Door_ClosingAutomatic = ForestScene.Clip("Door_ClosingAutomatic");
        state.endingBehaviour = ForestScene.Make("Ending").AddComponent<FinalEndingBehaviour>();
        state.endingBehaviour.Fader = ForestScene.Fader("ScreenFadeIn");
        // The fader starts inactive. The ending must turn it on before its alpha can rise.
        state.endingBehaviour.Fader.gameObject.SetActive(false);
        // The last door ID is 3, the final index of the four doors, so opening door 3 ends phase
        // one.
        state.Phase01LastDoorID = 3;
        DoorFinalMirror[] doors = new DoorFinalMirror[4];
        for (int i = 0; i < doors.Length; i++)
        {
            // The doors are placed at world x 0, 3, 6 and 9, and each ID equals its index.
            GameObject door = Trigger("Mirror" + i, null, 3f * i, 0f, 2f);
            door.AddComponent<Animator>();
            door.AddComponent<AudioSource>();
            doors[i] = door.AddComponent<DoorFinalMirror>();
            doors[i].ID = i;
            doors[i].GSLastPuzzle = state;
            doors[i].InteractionLookTarget = door;
            doors[i].MemoryCard = ForestScene.Make("Card", door.transform).AddComponent<MeshRenderer>();
            // Each memory card starts at _MultAlpha 1. Opening its door brings it to 0, and a
            // wrong door puts it back to 1.
            doors[i].MemoryCard.sharedMaterial = Mat("_MultAlpha", 1f);
        }
        state.Openables = state.Phase01Doors = doors;
        return doors;
    }

    [Fact]
    public void LastPuzzle_MirrorDoorsInOrderEndPhaseOneAndLoadNextScene()
    {
        DoorFinalMirror[] doors = LastPuzzle(out GameObject player, out GameStateLastPuzzle state);
        // Input is not accepted for the first two seconds, so the test waits 2.1 s before it uses
        // any door.
        Engine.Run(2.1f);
        foreach (DoorFinalMirror door in doors)
        {
            Use(player, door, 0.6f);
            Assert.True(door.IsOpen);
            Assert.Equal(0f, door.MemoryCard.material.GetFloat("_MultAlpha"));
        }
        Engine.Run(1f);
        // One second after the last door, the music is partly faded and the fader alpha is partly
        // raised.
        Assert.InRange(state.GetComponent<AudioSource>().volume, 0.01f, 0.6f);
        Assert.InRange(state.endingBehaviour.Fader.GetComponent<Image>().color.a, 0.3f, 0.99f);
        Engine.Run(2f);
        Assert.Equal(0f, state.GetComponent<AudioSource>().volume);
        // Two more seconds silence the music, but the next scene has not loaded yet. It loads only
        // after a further 3.5 s.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Engine.Run(3.5f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void LastPuzzle_InputWaitsTwoSecondsAndWrongMirrorShutsAllOpen()
    {
        DoorFinalMirror[] doors = LastPuzzle(out GameObject player, out _);
        Engine.Run(0.5f);
        // After only 0.5 s the first use is ignored and the door stays shut.
        Use(player, doors[0]);
        Assert.False(doors[0].IsOpen);
        Engine.Run(1f);
        // By the second try the wait has passed, so doors 0 and 1 open in ID order.
        Use(player, doors[0]);
        Use(player, doors[1]);
        Assert.True(doors[1].IsOpen);
        // Door 3 is out of order, skipping door 2. All doors shut, their animators reset and their
        // cards return to alpha 1.
        Use(player, doors[3]);
        foreach (DoorFinalMirror door in doors)
        {
            Assert.False(door.IsOpen);
            Assert.False(door.Anim.GetBool("Open"));
            Assert.Equal(1f, door.MemoryCard.material.GetFloat("_MultAlpha"));
        }
    }

    [Fact]
    public void LightTrail_EachTouchedLightSpawnsNextAndLastLoadsNextScene()
    {
        ForestScene scene = ForestScene.Build();
        GameObject[] prefabs = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject light = Trigger("TrailLight" + i, null, 0f, 0f, 1f);
            // Each light starts at _Opacity 0. The first spawned copy must have faded in to 1
            // after 1.5 s.
            light.AddComponent<MeshRenderer>().sharedMaterial = Mat("_Opacity", 0f);
            PuzzleEndingLight trail = light.AddComponent<PuzzleEndingLight>();
            trail.fx = ForestScene.Make("Sparks", light.transform).AddComponent<ParticleSystem>();
            trail.SFX = light.AddComponent<AudioSource>();
            // After its prefab is made, each light object is used only as a template, so tests
            // find the spawned copies by their "(Clone)" names.
            prefabs[i] = Engine.MakePrefab(light);
        }
        PuzzleEndingLightManager manager = ForestScene.Make("LightTrail").AddComponent<PuzzleEndingLightManager>();
        manager.transform.position = new Vector3(6f, 0f, 20f);
        // Spawn positions are offsets from the manager. The second light therefore appears at (6,
        // 0, 20) + (0, 0, 4) = (6, 0, 24).
        manager.LightPositions = new[] { Vector3.zero, new Vector3(0f, 0f, 4f) };
        manager.LightPrefabs = prefabs;
        Engine.Run(1.5f);
        GameObject first = GameObject.Find("TrailLight0(Clone)");
        Assert.Equal(1f, first.GetComponent<Renderer>().material.GetFloat("_Opacity"));
        // Only the first light exists at the start. The next one is spawned when the player
        // touches the light before it.
        Assert.Null(GameObject.Find("TrailLight1(Clone)"));

        scene.Place(first.transform.position);
        Engine.Run(0.5f);
        GameObject second = GameObject.Find("TrailLight1(Clone)");
        Assert.Equal(new Vector3(6f, 0f, 24f), second.transform.position);
        // Touching a light that is not the last leaves the screen fade inactive.
        Assert.False(scene.State.ScreenFadeIn.activeSelf);

        scene.Place(second.transform.position);
        Engine.Run(1.5f);
        // Touching the last light starts the fade. The scene stays at index 0 at first and moves
        // to index 1 once five more seconds have run.
        Assert.True(scene.State.ScreenFadeIn.GetComponent<Image>().color.a > 0.3f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Engine.Run(5f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }
}
