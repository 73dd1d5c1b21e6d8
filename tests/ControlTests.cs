using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ForestScene;

public class ControlTests : GameTest
{
    /// <summary>
    /// The event has no pressEventCamera, so handlers see a null camera.
    /// </summary>
    static PointerEventData At(float x, float y) => new PointerEventData { position = new Vector2(x, y) };

    /// <summary>
    /// Presses once, then sends seconds * 30 drags at the same point, each after one Frame step, so
    /// the stick stays held. For example, 2f gives 60 iterations and 1.5f gives 45.
    /// </summary>
    static void Drag(ThirdPersonMobileControl stick, float x, float y, float seconds)
    {
        stick.OnPointerDown(At(x, y));
        for (int i = 0; i < seconds * 30; i++)
        {
            Engine.Step(Frame);
            stick.OnDrag(At(x, y));
        }
    }

    /// <summary>The stick turns the hero and sets its pace once input unlocks; the camera follows and tilts; the limits pull the hero back.</summary>
    [Fact]
    public void HeroControl()
    {
        ForestScene s = Build();
        LimitPlayerPosition limits = Make("Limits").AddComponent<LimitPlayerPosition>();
        limits.XLimit = new Vector2(-3f, 3f);
        limits.ZLimit = new Vector2(0f, 200f);
        Animator anim = s.Player.GetComponent<Animator>();
        Transform cam = s.Camera.transform;
        // One frame runs before any input, so the scene has updated once before the first drag.
        Engine.Step(Frame);
        // The first 2 seconds of holding must change nothing: yaw and Forward both stay 0 while
        // input is still locked.
        Drag(s.Stick, 200f, 100f, 2f);
        Assert.Equal(0f, s.Player.transform.eulerAngles.y);
        Assert.Equal(0f, anim.GetFloat("Forward"));
        // After 3 more seconds (5 in all), the held stick has turned the hero to face yaw 90 and
        // raised Forward close to 1.
        Drag(s.Stick, 200f, 100f, 3f);
        Assert.InRange(s.Player.transform.eulerAngles.y, 89f, 91f);
        Assert.InRange(anim.GetFloat("Forward"), 0.9f, 1f);
        // Releasing the stick must reset Horizontal to 0 at once, without waiting for a frame.
        s.Stick.OnPointerUp(At(200f, 100f));
        Assert.Equal(0f, s.Stick.Horizontal());
        // The follow camera is expected near (0, 2, 15) with a pitch of about 10 degrees.
        Assert.True(Vector3.Distance(cam.position, new Vector3(0f, 2f, 15f)) < 0.1f);
        Assert.InRange(cam.eulerAngles.x, 9f, 11f);
        MobileFreeCamJoystick camStick = s.Camera.GetComponent<CameraFollow>().mobileFreeCamJoystick;
        // Dragging the camera stick pitches the camera up to about -10 degrees, which eulerAngles
        // reports as 350 because it wraps into 0 to 360.
        Drag(camStick, 100f, 200f, 2f);
        Assert.InRange(cam.eulerAngles.x, 349f, 351f);
        camStick.OnPointerUp(At(100f, 200f));
        // x 10 lies outside XLimit (-3..3). After 20 seconds the limits must have pulled the hero
        // back to just past 3, and the camera must be level again at the offset (0, 2, -5) from
        // the hero.
        s.Place(new Vector3(10f, 0f, 20f));
        Engine.Run(20f);
        Assert.InRange(s.Player.transform.position.x, 3f, 3.5f);
        Assert.InRange(cam.eulerAngles.x, 9f, 11f);
        Assert.True(Vector3.Distance(cam.position, s.Player.transform.position + new Vector3(0f, 2f, -5f)) < 0.1f);
    }

    /// <summary>
    /// Builds a 13-line sheet: a header of KEY plus columns C0 to C45, then one row per language.
    /// Each row holds a key, a quoted text and t{l}_1 to t{l}_45, 47 fields in all. shortLines
    /// replace rows from the first language on.
    /// </summary>
    static LocalizationTool ReadSheet(params string[] shortLines)
    {
        string[] lines = new string[13];
        lines[0] = "KEY," + string.Join(",", Enumerable.Range(0, 46).Select(c => "C" + c));
        for (int l = 0; l < 12; l++)
        {
            // For l = 0 this gives L0,"Hi, ""0""",t0_1,... The quoted field holds a comma and
            // doubled quotes, and it must read as Hi, "0".
            lines[l + 1] = $"L{l},\"Hi, \"\"{l}\"\"\"," + string.Join(",", Enumerable.Range(1, 45).Select(c => $"t{l}_{c}"));
        }
        for (int l = 0; l < shortLines.Length; l++)
        {
            lines[l + 1] = shortLines[l];
        }
        GameObject go = Make("Localization");
        LocalizationTool tool = go.AddComponent<LocalizationTool>();
        // Twelve empty items, one for each language row. The reader fills them by row order.
        tool.loclaizationItems = Enumerable.Range(0, 12).Select(i => new LocalizationItem()).ToArray();
        CSVReader reader = go.AddComponent<CSVReader>();
        reader.csvFile = new TextAsset(string.Join("\n", lines));
        reader.localizationTool = tool;
        Engine.Step(Frame);
        // ReadData is called directly after the first frame, so the tool and items are already
        // wired in when the data is parsed.
        reader.ReadData();
        return tool;
    }

    /// <summary>A sheet with quoted fields and doubled quotes fills the twelve languages' texts.</summary>
    [Fact]
    public void Localization()
    {
        LocalizationItem[] items = ReadSheet().loclaizationItems;
        for (int l = 0; l < 12; l++)
        {
            // Q1 is the first text column and Q2 the fourth, which holds t{l}_3. RATE_POSTPONEBTN
            // is the last column, t{l}_45.
            Assert.Equal($"Hi, \"{l}\"", items[l].Q1);
            Assert.Equal($"t{l}_3", items[l].Q2);
            Assert.Equal($"t{l}_45", items[l].RATE_POSTPONEBTN);
        }
    }

    /// <summary>A short line leaves its missing texts null and an empty field empty; other languages read in full.</summary>
    [Fact]
    public void LocalizationShortLine()
    {
        // In "L0,only,,third", Q1 is only, Q1_A1 is the empty field, Q1_A2 is third, and Q2 has no
        // field, so it must stay null.
        LocalizationItem[] items = ReadSheet("L0,only,,third").loclaizationItems;
        Assert.Equal(new[] { "only", "", "third", null }, new[] { items[0].Q1, items[0].Q1_A1, items[0].Q1_A2, items[0].Q2 });
        Assert.Equal("t1_45", items[1].RATE_POSTPONEBTN);
    }

    static CrossPlatformManager Platform(int setting, out GameObject mobile, out GameObject desktop)
    {
        // The setting is saved before any object exists, so GameData and CrossPlatformManager can
        // read it during the first frame.
        PlayerPrefs.SetInt("GraphicsSetting", setting);
        Make("GameData").AddComponent<GameData>();
        mobile = Make("MobileStick");
        // The mobile object starts inactive, so the test can show that the manager activates it.
        mobile.SetActive(false);
        // The key hint carries a ParticleSystem, so ScreenQuality can check that the component is
        // removed.
        desktop = Make("KeyHint", null, typeof(ParticleSystem));
        CrossPlatformManager manager = Make("CrossPlatform").AddComponent<CrossPlatformManager>();
        manager.MobileObjects = new[] { mobile };
        manager.StandAloneObjects = new[] { desktop };
        Engine.Step(Frame);
        return manager;
    }

    /// <summary>The saved graphics setting picks the width and keeps the aspect; mobile objects show, stand-alone ones hide.</summary>
    [Fact]
    public void ScreenQuality()
    {
        Platform(2, out GameObject mobile, out GameObject desktop);
        // Setting 2 gives width 1440. Keeping 16:9 gives 1440 * 9 / 16 = 810 for the height.
        Assert.Equal((1440, 810), (Screen.width, Screen.height));
        Assert.True(mobile.activeSelf);
        Assert.False(desktop.activeSelf);
        Assert.True(desktop.GetComponent<ParticleSystem>() == null);
    }

    /// <summary>A setting out of range falls back to width 920, keeping a portrait aspect.</summary>
    [Fact]
    public void ScreenQualityOutOfRange()
    {
        // Portrait 1080 x 1920. Width 920 times 1920 / 1080 is 1635.6, which the expected 1636
        // matches once rounded.
        Screen.SetResolution(1080, 1920, true);
        Platform(7, out _, out _);
        Assert.Equal((920, 1636), (Screen.width, Screen.height));
    }

    static FootStep Foot(GameObject player, string name)
    {
        // Each foot is a child of the player with its own AudioSource and a trigger box. Its run
        // particles are off, so only sound is checked.
        GameObject go = Make(name, player.transform, typeof(AudioSource));
        go.AddComponent<BoxCollider>().isTrigger = true;
        FootStep foot = go.AddComponent<FootStep>();
        foot.footstepAudio = go.GetComponent<AudioSource>();
        foot.clips = Clips("dirt");
        foot.bushclips = Clips("bush");
        foot.RunParticle = false;
        return foot;
    }

    /// <summary>Effects and music by name, volume ramps, delayed effect, bush footsteps, animal calls that stop during a stage.</summary>
    [Fact]
    public void Sound()
    {
        ForestScene s = Build();
        // Ambient volume starts at 0, so the later checks can see it ramp up to 0.5.
        s.Audio.AmbientSound.volume = 0f;
        ThirdPersonCharacter hero = s.Player.GetComponent<ThirdPersonCharacter>();
        hero.FootstepL = Foot(s.Player, "FootL");
        hero.FootstepR = Foot(s.Player, "FootR");
        GameObject bush = Make("Bush");
        bush.transform.position = new Vector3(0f, 0f, 30f);
        BoxCollider bushBox = bush.AddComponent<BoxCollider>();
        bushBox.isTrigger = true;
        // The bush's 4-unit trigger spans z 28 to 32. The grid's solid collider at z 31 lies
        // inside it.
        bushBox.size = new Vector3(4f, 4f, 4f);
        bush.AddComponent<TriggerLocalSound>();
        GameObject grid = Make("grid");
        grid.transform.position = new Vector3(0f, 0f, 31f);
        grid.AddComponent<BoxCollider>();
        // The bell should start 3 seconds after the first frame. At 2.9 seconds its time is still
        // 0; by 3.1 seconds it has advanced.
        DelayedSFX bell = Make("Bell", null, typeof(AudioSource)).AddComponent<DelayedSFX>();
        bell.source = bell.GetComponent<AudioSource>();
        bell.source.clip = Clip("bell");
        bell.delay = 3f;
        Engine.Step(Frame);
        Assert.Equal("dreamstart", s.Audio.SFXAudioSource.clip.name);
        Assert.True(s.Audio.SFXAudioSource.isPlaying);
        Engine.Run(1f);
        Assert.InRange(s.Audio.AmbientSound.volume, 0.05f, 0.45f);
        Engine.Run(1.9f);
        Assert.Equal(0f, bell.source.time);
        Engine.Run(0.2f);
        Assert.True(bell.source.time > 0f);
        Assert.Equal(0.5f, s.Audio.AmbientSound.volume);
        // The hero walks while the stick is held. Place then puts the feet inside the bush
        // trigger, and the left foot must switch to the bush clip.
        Drag(s.Stick, 100f, 200f, 1.5f);
        s.Place(new Vector3(0f, 0f, 28.5f));
        Engine.Run(0.2f);
        s.Place(new Vector3(0f, 0f, 31f));
        Engine.Run(0.2f);
        Assert.Equal("bush", hero.FootstepL.footstepAudio.clip.name);
        Assert.True(hero.FootstepR.footstepAudio.isPlaying);
        s.Stick.OnPointerUp(At(100f, 200f));
        // 5.5 seconds without input leaves time for an animal call to be picked from AnimalSounds.
        Engine.Run(5.5f);
        AudioSource animals = s.Audio.AnimalSFXSource.GetComponent<AudioSource>();
        Assert.Contains(animals.clip, s.Audio.AnimalSounds);
        // Reaching a stage must switch the main music to puzzle at 0.575 and silence the ambient
        // sound within 3.5 seconds.
        s.ReachStage();
        Engine.Run(3.5f);
        Assert.Equal("puzzle", s.Audio.MainAudioSource.clip.name);
        Assert.Equal(0.575f, s.Audio.MainAudioSource.volume);
        Assert.Equal(0f, s.Audio.AmbientSound.volume);
        // Clearing the clip and waiting 25 seconds shows that no new animal call starts while the
        // stage lasts.
        animals.clip = null;
        Engine.Run(25f);
        Assert.Null(animals.clip);
    }

    /// <summary>Footsteps are emitted one at a time along the guide, start over at its end, and stop once the door opens.</summary>
    [Fact]
    public void FootstepTrail()
    {
        GameObject guide = Make("Guide");
        for (int i = 0; i < 3; i++)
        {
            // Guide points at z 0, 4 and 8 on one straight line.
            Make("P" + i, guide.transform).transform.position = new Vector3(0f, 0f, 4f * i);
        }
        FootstepGenerator trail = Make("Trail").AddComponent<FootstepGenerator>();
        trail.SplineRoot = guide;
        trail.Resolution = 4;
        trail.PS = Make("Steps").AddComponent<ParticleSystem>();
        trail.nextDoor = Make("Door").AddComponent<OpenableObject>();
        Engine.Step(Frame);
        Assert.False(guide.activeSelf);
        trail.StartAnimation();
        // StartAnimation must emit the first step at once, without waiting for a frame.
        Assert.Equal(1, trail.PS.particleCount);
        Engine.Run(1.6f);
        var steps = new ParticleSystem.Particle[5];
        Assert.Equal(5, trail.PS.GetParticles(steps));
        float[] z = steps.Select(p => p.position.z).ToArray();
        // With Resolution 4, the steps land at z 0, between, 4, between, then 0 again, so the
        // fifth step starts the trail over. All steps stay on the line x = 0, y = 0.
        Assert.Equal(new[] { 0f, 4f, 0f }, new[] { z[0], z[2], z[4] });
        Assert.InRange(z[1], 0.1f, 3.9f);
        Assert.InRange(z[3], 4.1f, 7.9f);
        Assert.All(steps, p => Assert.Equal(new Vector3(0f, 0f, p.position.z), p.position));
        // Once the door opens, 2 more seconds add no particle, and IsPlayingFootstep turns false.
        trail.nextDoor.TryOpen();
        Engine.Run(2f);
        Assert.Equal(5, trail.PS.particleCount);
        Assert.False(trail.IsPlayingFootstep);
    }

    /// <summary>Bulbs are placed and sized along the guide spline, the first on its first point.</summary>
    [Fact]
    public void ChristmasLights()
    {
        GameObject guide = Make("Guide");
        for (int i = 0; i < 3; i++)
        {
            // Guide points at x 0, 4 and 8 along y = 2.
            Make("P" + i, guide.transform).transform.position = new Vector3(4f * i, 2f, 0f);
        }
        ChristmasLightGen gen = Make("Lights").AddComponent<ChristmasLightGen>();
        gen.SplineRoot = guide;
        gen.Resolution = 8;
        gen.SizeRange = new Vector2(0.5f, 1f);
        gen.EmissiveObj = Engine.MakePrefab(Make("Bulb", null, typeof(Light)));
        Engine.Step(Frame);
        Transform[] bulbs = gen.GetComponentsInChildren<Light>().Select(l => l.transform).ToArray();
        Assert.Equal(8, bulbs.Length);
        Assert.False(guide.activeSelf);
        Assert.Equal(new Vector3(0f, 2f, 0f), bulbs[0].position);
        for (int i = 1; i < 8; i++)
        {
            // Each bulb must lie at least 0.1 further along x than the one before it and no
            // further than the guide's last point at x 8. Each is scaled evenly within SizeRange
            // 0.5 to 1.
            Assert.InRange(bulbs[i].position.x, bulbs[i - 1].position.x + 0.1f, 8f);
            Assert.Equal(new Vector3(bulbs[i].position.x, 2f, 0f), bulbs[i].position);
            Assert.InRange(bulbs[i].localScale.x, 0.5f, 1f);
            Assert.Equal(Vector3.one * bulbs[i].localScale.x, bulbs[i].localScale);
        }
    }

    /// <summary>Three hints are shown in turn, each only hidden by its key while it is shown.</summary>
    [Fact]
    public void TutorialHints()
    {
        RawImage image = Make("Hint", null, typeof(RawImage)).GetComponent<RawImage>();
        // The hint starts fully transparent, so alpha 1 shows it has been revealed.
        image.color = new Color(1f, 1f, 1f, 0f);
        Tutorial tutorial = image.gameObject.AddComponent<Tutorial>();
        tutorial.UI_Pngs = new Texture[] { new Texture2D(8, 8), new Texture2D(8, 8), new Texture2D(8, 8) };
        tutorial.Max0WaitTime = 1f;
        KeyCode[] keys = { KeyCode.W, KeyCode.A, KeyCode.Space };
        tutorial.key0 = keys[0];
        tutorial.key1 = keys[1];
        tutorial.key2 = keys[2];
        Engine.Step(Frame);
        for (int k = 0; k < 3; k++)
        {
            // The first hint is awaited for 2.2 seconds and the later ones for 3.2 seconds. Each
            // must then show its own texture at full alpha.
            Engine.Run(k == 0 ? 2.2f : 3.2f);
            Assert.Same(tutorial.UI_Pngs[k], image.texture);
            Assert.Equal(1f, image.color.a);
            // The next hint's key must not hide this one. For k = 2 that wrong key is W, and then
            // Space hides the hint.
            Press(keys[(k + 1) % 3]);
            Engine.Run(2.1f);
            Assert.Equal(1f, image.color.a);
            Press(keys[k]);
            Engine.Run(2.1f);
            Assert.Equal(0f, image.color.a);
        }
    }
}
