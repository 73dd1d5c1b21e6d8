/*
 * Tests the scenes outside the forest: the opening dialogue with its choices, the girl's room
 * stories, the ending film, the choice of ending variation and the credits. Each test assembles
 * objects with ForestScene helpers such as Make, Fader, Clips and RatePanel, then advances time
 * with Engine.Run or Step. Input comes from Press for keys or from Engine.Touches for taps.
 * Assertions check text, alpha, audio volume, PlayerPrefs and the active scene's build index.
 * Opening and EndingState are shared builders that take only the parts a test varies.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using StandIn;
using Xunit;
using static ForestScene;

public class SceneTests : GameTest
{

    /// <summary>
    /// Reads the alpha of the TextMesh on the same object; the tests pass option TextMeshes.
    /// </summary>
    static float Alpha(Component c) => c.GetComponent<TextMesh>().color.a;

    /// <summary>
    /// Fade-in faders start inactive; tests assert they either stay inactive or end up at alpha 1.
    /// </summary>
    static ScreenFader HiddenFader(string name)
    {
        ScreenFader fader = Fader(name);
        fader.gameObject.SetActive(false);
        return fader;
    }

    // The opening: one sentence per entry of options, each with that many tappable options side by side at depth 10.
    static ScriptReader Opening(params int[] options)
    {
        Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        ScriptReader reader = Make("OpeningController_Mobile", null, typeof(TextMesh), typeof(AudioSource)).AddComponent<ScriptReader>();
        reader.SFXs = Clips("type", "shown", "transition", "right", "left");
        reader.SFXSource = Make("SFX").AddComponent<AudioSource>();
        reader.ScreenFadeOut = Fader("FadeOut").gameObject;
        reader.ScreenFadeIn = HiddenFader("FadeIn").gameObject;
        // Script and Queries are parallel: sentence i is paired with Queries[i].
        reader.Script = new Sentence[options.Length];
        reader.Queries = new Query[options.Length];
        for (int i = 0; i < options.Length; i++)
        {
            reader.Script[i] = new Sentence { Content = "line" + i, PostDelayTime = 0.5f };
            Query query = reader.Queries[i] = Make("Query" + i).AddComponent<Query>();
            query.Owner = reader;
            query.Selections = new TextMesh[options[i]];
            for (int j = 0; j < options[i]; j++)
            {
                GameObject option = Make("Option" + i + j, query.transform, typeof(AudioSource));
                // Option j sits at x = 4j - 2, so two options sit at -2 and 2 and their 3-wide
                // colliders do not overlap. The tap test expects a touch at (1200, 540) to pick
                // option 1.
                option.transform.position = new Vector3(4f * j - 2f, 0f, 10f);
                option.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 1f);
                query.Selections[j] = option.AddComponent<TextMesh>();
                MobileQueryTouch touch = option.AddComponent<MobileQueryTouch>();
                touch.Source = option.GetComponent<AudioSource>();
                touch.Owner = query;
                touch.ID = j;
            }
            // Every query starts hidden.
            query.gameObject.SetActive(false);
        }
        return reader;
    }

    [Fact]
    public void OpeningDialogueFadesInChoosesByKeysAndLoadsSceneTwo()
    {
        // After 6.5 s, line0 shows at full alpha and the unselected option 1 is at 0.2. Right
        // arrow lifts option 1 to 1 and drops option 0 to 0.1. Space confirms: line1 appears, and
        // query 1's only option is at 1. A second Space fills the fade-in and mutes the reader
        // within 3 s. Scene 2 loads 3.5 s later.
        ScriptReader reader = Opening(2, 1);
        TextMesh display = reader.GetComponent<TextMesh>();
        Query first = reader.Queries[0];
        Engine.Run(6.5f);
        Assert.Equal("line0", display.text);
        Assert.Equal(1f, display.color.a, 2);
        Assert.Equal(0.2f, Alpha(first.Selections[1]), 2);

        Press(KeyCode.RightArrow);
        Engine.Run(0.6f);
        Assert.Equal(1f, Alpha(first.Selections[1]), 2);
        Assert.Equal(0.1f, Alpha(first.Selections[0]), 2);

        Press(KeyCode.Space);
        Engine.Run(8f);
        Assert.False(first.Selections[0].gameObject.activeSelf);
        Assert.Equal("line1", display.text);
        Assert.Equal(1f, Alpha(reader.Queries[1].Selections[0]), 2);

        Press(KeyCode.Space);
        Engine.Run(3f);
        Assert.Equal(1f, reader.ScreenFadeIn.GetComponent<Image>().color.a, 2);
        Assert.Equal(0f, reader.GetComponent<AudioSource>().volume);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Engine.Run(3.5f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void SpaceBeforeAChoiceDoesNothingAndATapChoosesAndGoesOn()
    {
        ScriptReader reader = Opening(2, 2);
        Query first = reader.Queries[0];
        Engine.Run(6.5f);
        // Space while no option is chosen leaves line0 and option 0 at alpha 0.2 after 4 s.
        Press(KeyCode.Space);
        Engine.Run(4f);
        Assert.Equal("line0", reader.GetComponent<TextMesh>().text);
        Assert.Equal(0.2f, Alpha(first.Selections[0]), 2);

        // One frame with a touch, then none, is a tap; it must select option 1.
        Engine.Touches.Add(new Touch { position = new Vector2(1200f, 540f) });
        Engine.Step(Frame);
        Engine.Touches.Clear();
        Engine.Run(0.6f);
        Assert.Equal(1, first.SelectedQueryID);
        Assert.Equal(1f, Alpha(first.Selections[1]), 2);
        Assert.Equal(0.1f, Alpha(first.Selections[0]), 2);
        Engine.Run(6f);
        Assert.Equal("line1", reader.GetComponent<TextMesh>().text);
    }

    [Fact]
    public void GirlRoomLoadsTheNextSceneOnceEveryStoryIsShown()
    {
        Make("GameData").AddComponent<GameData>();
        GameObject player = Make("Player");
        player.AddComponent<ThirdPersonCharacter>();
        StoryObjectManager manager = Make("StoryManager", null, typeof(AudioSource)).AddComponent<StoryObjectManager>();
        manager.fadein = HiddenFader("FadeIn");
        manager.fadeout = Fader("FadeOut");
        manager.StoryAudioSource = manager.GetComponent<AudioSource>();
        manager.StoryObjects = new StoryObject[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject story = Make("Story" + i);
            story.transform.position = new Vector3(5f * i, 0f, 5f);
            story.AddComponent<BoxCollider>().isTrigger = true;
            manager.StoryObjects[i] = story.AddComponent<StoryObject>();
            manager.StoryObjects[i].ObjManager = manager;
        }
        GameStateGirlRoom room = Make("GameState").AddComponent<GameStateGirlRoom>();
        room.Stories = manager.StoryObjects;
        room.ObjManager = manager;
        Engine.Step(Frame);
        // After the first frame SavedProgress is -1.
        Assert.Equal(-1, PlayerPrefs.GetInt("SavedProgress"));

        // Standing on story 0 and pressing Space shows it without starting the fade. Showing the
        // last story fills the fade-in, silences story audio and loads scene 1 about 5 s later.
        player.transform.position = new Vector3(0f, 0f, 5f);
        Engine.Run(0.1f);
        Press(KeyCode.Space);
        Engine.Run(5f);
        Assert.True(manager.StoryObjects[0].IsShowed);
        Assert.False(manager.fadein.gameObject.activeSelf);

        player.transform.position = new Vector3(5f, 0f, 5f);
        Engine.Run(0.1f);
        Press(KeyCode.Space);
        Engine.Run(8f);
        Assert.True(manager.StoryObjects[1].IsShowed);
        Assert.Equal(1f, manager.fadein.GetComponent<Image>().color.a, 2);
        Assert.Equal(0f, manager.StoryAudioSource.volume);
        Engine.Run(5f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Every log shares a 0.2 s delay and walk speed 2; only type, duration and target vary.
    /// </summary>
    static EndingAnimator.AnimationLog Log(EndingAnimator.AnimationType type, float duration, GameObject target = null)
    {
        return new EndingAnimator.AnimationLog { Type = type, Duration = duration, Delay = 0.2f, TargetDestination = target, walkSpeed = 2f };
    }

    /// <summary>
    /// Adds GameData first, with a 0.5 s next-scene fade delay and a 3 s loading delay.
    /// </summary>
    static GameStateEnding EndingState(params EndingAnimator[] endings)
    {
        Make("GameData").AddComponent<GameData>();
        GameStateEnding state = Make("GameState").AddComponent<GameStateEnding>();
        state.Endings = endings;
        state.Fadein = HiddenFader("FadeIn");
        state.Fadeout = Fader("FadeOut");
        state.NextSceneFadeDelay = 0.5f;
        state.NextSceneLoadingDelay = 3f;
        return state;
    }

    [Fact]
    public void EndingFilmPlaysItsLogsInOrderThenFadesToTheNextScene()
    {
        GameObject boy = Make("Boy", null, typeof(Animator), typeof(NavMeshAgent), typeof(AudioSource));
        GameObject hand = Make("Hand", boy.transform);
        GameObject doorRoot = Make("EndingDoor");
        EndingDoor door = doorRoot.AddComponent<EndingDoor>();
        door.DoorObject = Make("Door", doorRoot.transform);
        door.PosY = 3f;
        door.duration = 0.5f;
        EndingAnimator film = boy.AddComponent<EndingAnimator>();
        film.TargetAnimator = boy.GetComponent<Animator>();
        film.Agent = boy.GetComponent<NavMeshAgent>();
        film.AudioSrc = boy.GetComponent<AudioSource>();
        film.InitialDelay = 0.5f;
        GameObject spot = Make("Spot");
        spot.transform.position = new Vector3(0f, 0f, 3f);
        GameObject window = Make("Window");
        window.transform.position = new Vector3(5f, 0f, 3f);
        // Walk to the spot at z = 3 with a steps clip. Turn toward the window at x = 5, so
        // forward.x ends near 1. DoorOpen sets the animator bool. Custom plays "OpenDoor" on the
        // door root, which raises it to PosY 3.
        film.Logs = new[] { Log(EndingAnimator.AnimationType.Walk, 0f, spot), Log(EndingAnimator.AnimationType.Turn, 1f, window),
            Log(EndingAnimator.AnimationType.DoorOpen, 0.5f), Log(EndingAnimator.AnimationType.Custom, 1f) };
        film.Logs[0].Clip = Clip("steps");
        film.Logs[3].CustomGO = doorRoot;
        film.Logs[3].CustomAnim = "OpenDoor";

        GameObject cam = Make("Main Camera", null, typeof(Camera));
        cam.transform.position = new Vector3(0f, 2f, -5f);
        EndingCameraFollower follower = cam.AddComponent<EndingCameraFollower>();
        follower.TargetObj = boy;
        FinalSceneScript final = Make("FinalScene").AddComponent<FinalSceneScript>();
        final.CamFollower = follower;
        final.CameraTarget = window;
        final.CameraTargetSetDelay = 1f;
        TrainAnimator train = Make("Train").AddComponent<TrainAnimator>();
        train.EndposZ = 10f;
        train.duration = 1f;
        train.doorObject = Make("TrainDoor", train.transform);
        train.EndposY = 2f;
        train.durationDoor = 0.5f;
        BookPicker picker = Make("Picker").AddComponent<BookPicker>();
        picker.attachtoGO = hand;
        picker.attachGO = Make("Book", null, typeof(Rigidbody));
        picker.delay = 1f;
        BookThrower thrower = Make("Thrower").AddComponent<BookThrower>();
        GameObject thrown = Make("ThrownBook", null, typeof(Rigidbody));
        thrown.SetActive(false);
        thrower.rigidbodies = new[] { thrown.GetComponent<Rigidbody>() };
        thrower.forceVecotr = new Vector3(0f, 5f, 0f);
        thrower.delaySec = 1f;
        GameObject music = Make("EndingMusic", null, typeof(AudioSource));
        music.GetComponent<AudioSource>().clip = Clip("ending");
        music.AddComponent<MusicPlayerEnding>().Play();
        Assert.True(music.GetComponent<AudioSource>().isPlaying);
        EndingState(film);

        // Cumulative checkpoints: 1.2 s walking, 3.3 s at the spot facing the window with train,
        // book and throw done, 3.6 s door bool set but door still low, 5.0 s door raised, 7.0 s
        // film complete with the camera moved right, 9.2 s scene 1 loaded.
        Engine.Run(1.2f);
        Assert.InRange(boy.transform.position.z, 0.5f, 2.5f);
        Assert.True(film.AudioSrc.isPlaying);
        Engine.Run(2.1f);
        Assert.InRange(boy.transform.position.z, 2.9f, 3f);
        Assert.Equal(1f, boy.transform.forward.x, 2);
        Assert.Equal(2f, train.doorObject.transform.position.y, 2);
        Assert.Equal(10f, train.transform.position.z, 2);
        Assert.Same(hand.transform, picker.attachGO.transform.parent);
        Assert.True(thrown.activeSelf);
        Assert.Equal(5f, thrown.GetComponent<Rigidbody>().velocity.y);
        Engine.Run(0.3f);
        Assert.True(film.TargetAnimator.GetBool("DoorOpen"));
        Assert.Equal(0f, door.DoorObject.transform.position.y);
        Engine.Run(1.4f);
        Assert.Equal(3f, door.DoorObject.transform.position.y, 2);

        Engine.Run(2f);
        Assert.True(film.IsCompleted);
        Assert.True(cam.transform.position.x > 2f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Engine.Run(2.2f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // Compares with Unity's overloaded null, so it checks the music object survived the scene
        // load; the credits test expects the opposite.
        Assert.True(music != null);
    }

    [Fact]
    public void EndingFilmLoadsTheVariationSceneWhenAButterflyWasSaved()
    {
        // With the ButterFly flag set, VariationEndingSceneID 4 is the one loaded, not
        // CustomNextSceneID 3. No endings are given to play first.
        PlayerPrefs.SetInt("ButterFly", 1);
        GameStateEnding state = EndingState();
        state.CustomNextScene = true;
        state.CustomNextSceneID = 3;
        state.EndingVariation = true;
        state.VariationEndingSceneID = 4;
        Engine.Run(6.1f);
        Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void CreditsFadeOneByOneThenReturnToTheTitle()
    {
        SceneManager.LoadScene(6);
        Engine.Step(Frame);
        Make("GameData").AddComponent<GameData>();
        PlayerPrefs.SetInt("SavedScene", 3);
        PlayerPrefs.SetInt("SavedProgress", 2);
        GameObject music = Make("EndingMusic", null, typeof(AudioSource));
        music.AddComponent<MusicPlayerEnding>();
        GameObject ratePanel = RatePanel();
        CreditController credits = Make("Credits", null, typeof(AudioSource)).AddComponent<CreditController>();
        // A 60-second clip: 44100 × 60 samples at 44100 Hz.
        credits.GetComponent<AudioSource>().clip = AudioClip.Create("credits", 44100 * 60, 1, 44100, false);
        credits.fader = Fader("Fader");
        credits.FirstDelay = 1f;
        credits.ResetDelay = 1f;
        credits.texts = new CanvasGroup[2];
        for (int i = 0; i < 2; i++)
        {
            credits.texts[i] = Make("Credit" + i).AddComponent<CanvasGroup>();
            credits.texts[i].alpha = 0f;
        }
        Engine.Step(Frame);
        // One frame in, SavedProgress is gone and GetEndingA returns 1.
        Assert.False(PlayerPrefs.HasKey("SavedProgress"));
        Assert.Equal(1, GameData.Instance.GetEndingA());

        // At 4 s the ending music is muted, the credits clip plays, and text 0 alone is visible
        // with the rate panel hidden. At 16 s text 0 has faded, text 1 is full and the panel
        // shows. At 30 s the fader is full but scene 6 remains. At 33 s the title scene 0 is
        // active and the music object is destroyed.
        Engine.Run(4f);
        Assert.Equal(0f, music.GetComponent<AudioSource>().volume);
        Assert.True(credits.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1f, credits.texts[0].alpha);
        Assert.Equal(0f, credits.texts[1].alpha);
        Assert.False(ratePanel.activeSelf);
        Engine.Run(12f);
        Assert.Equal(0f, credits.texts[0].alpha, 2);
        Assert.Equal(1f, credits.texts[1].alpha);
        Assert.True(ratePanel.activeSelf);

        Engine.Run(14f);
        Assert.Equal(1f, credits.fader.GetComponent<Image>().color.a, 2);
        Assert.Equal(6, SceneManager.GetActiveScene().buildIndex);
        Engine.Run(3f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(music == null);
    }
}
