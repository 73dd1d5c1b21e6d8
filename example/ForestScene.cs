// The host's part for the forest scene: builds in code what the scene file would hold and sets the inspector fields.
using UnityEngine;
using UnityEngine.UI;
using StandIn;

public class ForestScene
{
    /// <summary>
    /// Build fills every one of these; Stage0Prefab is the DoorRowStage prefab made for map 0.
    /// </summary>
    public GameObject Player, Ghost, Camera, Stage0Prefab;
    public GameState State;
    public GhostMovement GhostGirl;
    public AudioManager Audio;
    public ThirdPersonMobileControl Stick;
    public Light GlobalLight;

    /// <summary>
    /// Any types given are added when the object is created. The parent is set with
    /// worldPositionStays false, so the new child keeps its identity local transform and sits at
    /// the parent's origin. With no parent, the object stays at the root.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, params System.Type[] types)
    {
        GameObject go = new GameObject(name, types);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static AudioClip Clip(string name)
    {
        // Builds a silent, mono, one-second clip: 44100 samples at 44100 Hz, so length = 44100 /
        // 44100 = 1 s.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    public static AudioClip[] Clips(params string[] names)
    {
        // Returns one clip per name, in the order given.
        return System.Array.ConvertAll(names, Clip);
    }

    /// <summary>
    /// RectTransform and Image come with the object. Its size (200×200) and its "Knob" child are
    /// set up before T is added, so the control finds them already in place when it is added.
    /// </summary>
    public static T MakeStick<T>(string name) where T : ThirdPersonMobileControl
    {
        GameObject stick = Make(name, null, typeof(RectTransform), typeof(Image));
        stick.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
        Make("Knob", stick.transform, typeof(RectTransform), typeof(Image));
        return stick.AddComponent<T>();
    }

    public static ScreenFader Fader(string name)
    {
        // The Image goes in at creation because ScreenFader requires one and reads it in its fade.
        return Make(name, null, typeof(Image)).AddComponent<ScreenFader>();
    }

    /// <summary>The rating prompt: an active holder whose panel, its first child, starts hidden.</summary>
    public static GameObject RatePanel()
    {
        // The holder carries the RateBoxPrefabScript, and the panel is its only child here. The
        // holder stays active while the panel is switched off.
        GameObject panel = Make("Panel", Make("RateBox").AddComponent<PaperPlaneTools.RateBoxPrefabScript>().transform);
        panel.SetActive(false);
        return panel;
    }

    /// <summary>Builds the scene; stages are laid from cell (0, 2) on, two cells apart, the first a DoorStage2 row.</summary>
    public static ForestScene Build(params GameObject[] extraStages)
    {
        // Each object is created at the root through Make, and its inspector fields are filled
        // right after AddComponent.
        ForestScene scene = new ForestScene();
        // GameData's Awake keeps the first instance across loads. On a reload, this new one
        // destroys itself and the first stays as Instance.
        Make("GameData").AddComponent<GameData>();

        // Stage 0 is always a DoorRowStage, and the extra stages follow in the order given.
        GameObject[] stages = new GameObject[1 + extraStages.Length];
        stages[0] = scene.Stage0Prefab = DoorRowStage("Stage0", 0);
        extraStages.CopyTo(stages, 1);
        EventData data = Make("PuzzleData").AddComponent<EventData>();
        data.EventInfos = new EventInfo[stages.Length];
        for (int i = 0; i < stages.Length; i++)
        {
            // Stage i sits at cell (0, 2 + 2i). For example, with one extra stage, stage 0 is at
            // (0, 2) and stage 1 at (0, 4).
            data.EventInfos[i] = new EventInfo { Coord = new WorldCoordinate { x = 0, z = 2 + 2 * i } };
        }
        // PoolManager's Start instantiates Prefabs[i] at EventInfos[i].Coord, so both arrays must
        // have the same length and order, as they do here.
        Make("PuzzlePool").AddComponent<PoolManager>().Prefabs = stages;

        GameObject audioObject = Make("AudioManager", null, typeof(AudioSource));
        scene.Audio = audioObject.AddComponent<AudioManager>();
        scene.Audio.AmbientSound = Make("Ambience", audioObject.transform).AddComponent<AudioSource>();
        scene.Audio.SFXAudioSource = Make("SFX", audioObject.transform).AddComponent<AudioSource>();
        scene.Audio.AnimalSFXSource = Make("Animals", audioObject.transform, typeof(AudioSource)).AddComponent<AnimalSound>();
        // Each BGM name matches the name of a clip in BGMs below, and "dreamstart" is the first
        // clip of SFXs.
        scene.Audio.ForestMainBGM = "forest";
        scene.Audio.PuzzleMainBGM = "puzzle";
        scene.Audio.RainPuzzleBGM = "rain";
        scene.Audio.FlashbackBGM = "flashback";
        scene.Audio.AfterRainBGM = "afterrain";
        scene.Audio.ForestDreamStartSFX = "dreamstart";
        scene.Audio.BGMs = Clips("forest", "puzzle", "rain", "flashback", "afterrain");
        scene.Audio.SFXs = Clips("dreamstart", "Appear1", "Appear2None", "ConstructMachineOff", "ConstructMachineOn",
            "Door_ClosingAutomatic", "Door_OpeningAutomatic", "door_handle", "door_open_1", "energyconsume");
        scene.Audio.AnimalSounds = Clips("owl", "frog");

        scene.Stick = MakeStick<ThirdPersonMobileControl>("Joystick");
        scene.Player = Make("Player");
        ThirdPersonCharacter hero = scene.Player.AddComponent<ThirdPersonCharacter>();
        // Sets the height of the capsule collider on the hero to 1.6 units. The line needs that
        // collider to be on the object once the character is added.
        hero.GetComponent<CapsuleCollider>().height = 1.6f;
        hero.CameraTarget = Make("CameraTarget", scene.Player.transform);
        // The user control reads its movement from the same stick stored in Stick.
        scene.Player.AddComponent<ThirdPersonUserControl>().MobileControllerAxis = scene.Stick;

        // The Animator sits on the root, and the moving GhostGirl is its child with a Rigidbody,
        // placed at world (1, 1.5, 1).
        GameObject ghostRoot = Make("Ghost", null, typeof(Animator));
        scene.Ghost = Make("GhostGirl", ghostRoot.transform, typeof(Rigidbody));
        scene.Ghost.transform.position = new Vector3(1f, 1.5f, 1f);
        scene.GhostGirl = scene.Ghost.AddComponent<GhostMovement>();
        scene.GhostGirl.ModelRenderer = Make("GhostModel", scene.Ghost.transform).AddComponent<MeshRenderer>();
        scene.GhostGirl.ModelRenderer.materials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Ghost")) };
        scene.GhostGirl.ConsumeTarget = scene.Ghost.transform;
        scene.GhostGirl.EnergyConsumingVFX = Make("Consuming", scene.Ghost.transform).AddComponent<ParticleSystem>();
        scene.GhostGirl.EnergyActivatedVFX = Make("Activated", scene.Ghost.transform).AddComponent<ParticleSystem>();
        scene.GhostGirl.JitterParticle = Make("Jitter", scene.Ghost.transform).AddComponent<ParticleSystem>();
        // The curve runs from (0, 0) to (1, 1). With the curve stub's flat tangents, t = 0.25
        // gives 0.25² × (3 − 0.5) = 0.15625, and t = 0.5 gives 0.5.
        scene.GhostGirl.EnergyFillCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        scene.GhostGirl.PuzzleBlocker = Make("PuzzleBlocker");
        scene.GhostGirl.GhostEndJourneyCameraTarget = Make("GhostCameraTarget", scene.Ghost.transform);

        scene.Camera = Make("Main Camera", null, typeof(Camera));
        // The MainCamera tag is what lets Camera.main find this camera.
        scene.Camera.tag = "MainCamera";
        CameraFollow follow = scene.Camera.AddComponent<CameraFollow>();
        follow.DistanceAway = 5f;
        follow.DistanceUp = 2f;
        follow.Smooth = 3f;
        // The camera follows the CameraTarget child of the hero, keeping 5 units away and 2 up.
        follow.Follow = hero.CameraTarget.transform;
        follow.mobileFreeCamJoystick = MakeStick<MobileFreeCamJoystick>("CameraJoystick");

        Make("EnergyManager").AddComponent<SpecialEvent>();
        scene.GlobalLight = Make("GlobalLight").AddComponent<Light>();
        scene.State = Make("GameState").AddComponent<GameState>();
        // Both faders start active because Make leaves objects on. Only the fade-in one is turned
        // off below, so the fade-out cover stays up at start.
        scene.State.ScreenFadeIn = Fader("ScreenFadeIn").gameObject;
        scene.State.ScreenFadeOut = Fader("ScreenFadeOut").gameObject;
        scene.State.ScreenFadeIn.SetActive(false);
        return scene;
    }

    /// <summary>A stage prefab: six DoorStage2 doors (IDs 0-5) along x, and the ending with its trigger behind them.</summary>
    public static GameObject DoorRowStage(string name, int mapID)
    {
        GameObject root = Make(name);
        EventGround ground = root.AddComponent<EventGround>();
        ground.MapID = mapID;
        ground.EventGroundState = EventGround.State.Main;
        ground.TriggerLocation = Make("TriggerLocation", root.transform).transform;
        ground.GhostRestLookAtPosition = Make("GhostRestLookAt", root.transform).transform;
        ground.GhostLookAtPosition = Make("GhostLookAt", root.transform).transform;
        // Openables[i] holds the door with ID i, so an index into this array is also the door's
        // ID.
        ground.Openables = new OpenableObject[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject door = Make("Door" + i, root.transform, typeof(Animator), typeof(AudioSource));
            // Local x = −5 + 2i puts the six doors at −5, −3, −1, 1, 3 and 5, 2 units apart.
            door.transform.localPosition = new Vector3(-5f + 2f * i, 0f, 0f);
            BoxCollider box = door.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // Each door's trigger box spans 1 in x, 2 in y and 2 in z around its centre.
            box.size = new Vector3(1f, 2f, 2f);
            DoorStage2 row = door.AddComponent<DoorStage2>();
            row.ID = i;
            row.GroundOwner = ground;
            row.InteractionLookTarget = door;
            ground.Openables[i] = row;
        }
        GameObject ending = Make("Ending", root.transform);
        ending.transform.localPosition = new Vector3(0f, 0f, 6f);
        DoorStage2EndingBehaviour behaviour = ending.AddComponent<DoorStage2EndingBehaviour>();
        // This reads a BoxCollider that AddComponent did not add here, so it relies on the ending
        // behaviour bringing one. The box is set to a 4-unit-wide trigger, 6 units behind the door
        // row.
        ending.GetComponent<BoxCollider>().isTrigger = true;
        ending.GetComponent<BoxCollider>().size = new Vector3(4f, 2f, 2f);
        Make("DoorLight", ending.transform).AddComponent<Light>();
        behaviour.GroundOwner = ground;
        behaviour.EventGirl = Make("EventGirl", ending.transform, typeof(Animator));
        behaviour.EventGirlMask = Make("EventGirlMask", ending.transform);
        // The girl and her mask start hidden.
        behaviour.EventGirl.SetActive(false);
        behaviour.EventGirlMask.SetActive(false);
        behaviour.EndingCameraTarget = Make("EndingCameraTarget", ending.transform);
        ground.EndingObj = behaviour;
        return Engine.MakePrefab(root);
    }

    /// <summary>Places the hero at a world point, as the walk there would.</summary>
    public void Place(Vector3 position)
    {
        // Only the transform moves, so nothing along the way is walked through.
        Player.transform.position = position;
    }

    /// <summary>Steps until input unlocks, then places the hero before the current stage until the ghost rests there.</summary>
    public EventGround ReachStage()
    {
        // Waits at most 300 frames of 1/30 s, about 10 s, for input to unlock. If it never
        // unlocks, the method carries on anyway.
        for (int i = 0; i < 300 && !GameUtility.AllowUserInput; i++)
        {
            Engine.Step(1f / 30f);
        }
        Vector3 stage = EventData.GetEventWorldPosition(GameObject.Find("PuzzleData").GetComponent<EventData>().EventInfos[State.CurrentMapID].Coord);
        // The hero is put 4 units toward −z from the current stage's cell position.
        Place(stage - new Vector3(0f, 0f, 4f));
        // Waits up to 600 frames, about 20 s, while the ghost is in the Pointing state. It returns
        // whatever stage GameState holds at that point, even if the wait timed out.
        for (int i = 0; i < 600 && GhostGirl.GhostState == GhostMovement.State.Pointing; i++)
        {
            Engine.Step(1f / 30f);
        }
        return State.CurrentEventStage;
    }

    public static void Press(KeyCode key)
    {
        // The key is held for exactly one 1/30 s frame.
        Engine.Press(key);
        Engine.Step(1f / 30f);
        Engine.Release(key);
    }

    /// <summary>Stands the hero a step before the thing, presses Space and lets the game run on for wait seconds.</summary>
    public static void Use(GameObject player, Component thing, float wait = 1f)
    {
        // Puts the hero one unit toward −z of the thing, which is the edge of a door's 2-unit-deep
        // trigger box. The game then runs 0.2 s before the press.
        player.transform.position = thing.transform.position - Vector3.forward;
        Engine.Run(0.2f);
        Press(KeyCode.Space);
        Engine.Run(wait);
    }
}
