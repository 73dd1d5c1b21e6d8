using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectTests : GameTest
{
    static GameObject Make(string name, params System.Type[] types) => ForestScene.Make(name, null, types);

    [Fact] // AnimatedLight: the intensity follows the curve 0→1→0 over its duration, then repeats.
    public void AnimatedLightPulses()
    {
        Light light = Make("Lamp").AddComponent<AnimatedLight>().GetComponent<Light>();
        light.intensity = 2f;
        Engine.Run(0.5f);
        Assert.Equal(2f, light.intensity, 2);
        Engine.Run(0.5f);
        Assert.Equal(0f, light.intensity, 2);
        Engine.Run(0.5f);
        Assert.Equal(2f, light.intensity, 2);
    }

    [Fact] // Spin with spinParent: the parent turns about up at speed degrees a second.
    public void SpinTurnsParent()
    {
        GameObject carousel = Make("Carousel");
        Spin spin = ForestScene.Make("Horse", carousel.transform).AddComponent<Spin>();
        spin.spin = spin.spinParent = true;
        spin.speed = 90f;
        Engine.Run(1f);
        Assert.Equal(90f, carousel.transform.eulerAngles.y, 1);
        Assert.Equal(0f, spin.transform.localEulerAngles.y, 1);
    }

    [Fact] // TiltCam: the camera yaws toward the pointer's side by one degree at the screen's edge, also across yaw 0.
    public void TiltCamLeansToPointer()
    {
        GameObject cam = Make("Title Camera", typeof(Camera));
        cam.transform.eulerAngles = new Vector3(10f, 30f, 0f);
        cam.AddComponent<TiltCam>();
        GameObject atZero = Make("Camera At Zero", typeof(Camera));
        atZero.AddComponent<TiltCam>();
        Engine.MousePosition = new Vector3(1920f, 540f, 0f);
        Engine.Run(2f);
        Assert.Equal(31f, cam.transform.eulerAngles.y, 2);
        Assert.Equal(10f, cam.transform.eulerAngles.x, 2);
        Engine.MousePosition = new Vector3(0f, 540f, 0f);
        Engine.Run(2f);
        Assert.Equal(359f, atZero.transform.eulerAngles.y, 2);
    }

    [Fact] // TitleAnimationFX: the scale ping-pongs to pos over 3 s and the text colour to its colour over 6.6 s.
    public void TitlePulses()
    {
        GameObject title = Make("Title", typeof(RectTransform), typeof(Text));
        TitleAnimationFX fx = title.AddComponent<TitleAnimationFX>();
        fx.pos = new Vector3(1.2f, 1.2f, 1f);
        fx.color = new Color(1f, 0f, 0f, 0.5f);
        fx.colorAnimation = true;
        Engine.Run(3f);
        Assert.Equal(1.2f, title.transform.localScale.x, 2);
        Engine.Run(3f);
        Assert.Equal(1f, title.transform.localScale.x, 2);
        Engine.Run(0.6f);
        Assert.Equal(0.5f, title.GetComponent<Text>().color.a, 2);
    }

    [Fact] // GlitchManager: a glitch plays its sound and shows one glitch camera, the next swaps them, back to main hides both.
    public void GlitchSwitchesCameras()
    {
        GameObject go = Make("Glitch", typeof(AudioSource));
        AudioSource sfx = go.GetComponent<AudioSource>();
        sfx.clip = ForestScene.Clip("glitch");
        GlitchManager glitch = go.AddComponent<GlitchManager>();
        Camera cam1 = glitch.cam1 = Make("Glitch1", typeof(Camera)).GetComponent<Camera>();
        Camera cam2 = glitch.cam2 = Make("Glitch2", typeof(Camera)).GetComponent<Camera>();
        cam1.enabled = cam2.enabled = false;
        glitch.maincam = Make("Main Camera", typeof(GlitchEffect)).GetComponent<GlitchEffect>();
        glitch.maincam.enabled = false;
        Engine.Step(Frame);
        glitch.SelectGlitchCam();
        bool first = cam1.enabled;
        Assert.True(sfx.isPlaying && first != cam2.enabled);
        glitch.SelectGlitchCam();
        Assert.True(cam1.enabled != first && cam2.enabled == first);
        glitch.BackToMainCam();
        Assert.False(cam1.enabled || cam2.enabled || sfx.isPlaying);
        glitch.GlitchMainCam();
        Assert.True(glitch.maincam.enabled);
    }

    [Fact] // DepthTexture: its camera renders a depth texture.
    public void DepthTextureOn()
    {
        Camera cam = Make("Camera", typeof(Camera)).GetComponent<Camera>();
        cam.gameObject.AddComponent<DepthTexture>();
        Engine.Step(Frame);
        Assert.Equal(DepthTextureMode.Depth, cam.depthTextureMode);
    }

    [Fact] // ExampleClass: the renderer's material shows a new pixWidth × pixHeight Perlin noise texture.
    public void NoiseTextureOnMaterial()
    {
        GameObject quad = GameObject.CreatePrimitive(PrimitiveType.Quad);
        MeshRenderer rend = quad.GetComponent<MeshRenderer>();
        rend.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
        ExampleClass noise = quad.AddComponent<ExampleClass>();
        noise.pixWidth = 64;
        noise.pixHeight = 32;
        noise.xOrg = 3f;
        noise.yOrg = 5f;
        noise.scale = 4f;
        Engine.Run(0.1f);
        Texture2D tex = (Texture2D)rend.material.mainTexture;
        Assert.Equal((64, 32), (tex.width, tex.height));
        float sample = Mathf.PerlinNoise(3f + 10f / 64f * 4f, 5f + 7f / 32f * 4f);
        Assert.Equal(new Color(sample, sample, sample), tex.GetPixel(10, 7));
        sample = Mathf.PerlinNoise(3f + 63f / 64f * 4f, 5f);
        Assert.Equal(new Color(sample, sample, sample), tex.GetPixel(63, 0));
    }

    [Fact] // gravity: 4 s after Start and every 4 s after, the body is pushed up by 900 (ForceMode.Force).
    public void GravityPushesUp()
    {
        Rigidbody body = Make("Ball", typeof(Rigidbody)).GetComponent<Rigidbody>();
        body.gameObject.AddComponent<gravity>().forcee = body;
        Engine.Run(3.9f);
        Assert.Equal(0f, body.velocity.y);
        Engine.Run(0.2f);
        Assert.Equal(18f, body.velocity.y, 3);
        Engine.Run(4f);
        Assert.Equal(36f, body.velocity.y, 3);
    }

    [Fact] // Ending2Hint: before ending A the first hint shows, after it the second; only alpha changes.
    public void Ending2HintFollowsEnding()
    {
        GameData data = Make("GameData").AddComponent<GameData>();
        Image one = Make("Hint1", typeof(Image)).GetComponent<Image>();
        Image two = Make("Hint2", typeof(Image)).GetComponent<Image>();
        one.color = new Color(1f, 0f, 0f, 0.3f);
        two.color = new Color(0f, 0f, 1f, 0.3f);
        void Show()
        {
            Ending2Hint hint = Make("Hints").AddComponent<Ending2Hint>();
            hint.image1 = one;
            hint.image2 = two;
            Engine.Step(Frame);
        }
        Show();
        Assert.Equal((new Color(1f, 0f, 0f, 1f), new Color(0f, 0f, 1f, 0f)), (one.color, two.color));
        data.SaveEndingClear();
        Show();
        Assert.Equal((new Color(1f, 0f, 0f, 0f), new Color(0f, 0f, 1f, 1f)), (one.color, two.color));
    }

    [Fact] // DEBUGEnable: the toggle shows or hides both debug menus together.
    public void DebugToggleBothMenus()
    {
        DEBUGEnable debug = Make("Debug").AddComponent<DEBUGEnable>();
        debug.debugm1 = Make("DebugMenu1");
        debug.debugm2 = Make("DebugMenu2");
        debug.debugm2.SetActive(false);
        Engine.Step(Frame);
        debug.ToggleDebug(true);
        Assert.True(debug.debugm1.activeSelf && debug.debugm2.activeSelf);
        debug.ToggleDebug(false);
        Assert.False(debug.debugm1.activeSelf || debug.debugm2.activeSelf);
    }

    [Fact] // DEBUGGameDesignHelper: the stage placed in the forest becomes the current stage; the ground hides after 1 s.
    public void DesignHelperPlaysPlacedStage()
    {
        ForestScene scene = ForestScene.Build();
        GameObject pool = Make("GeneralPool");
        Make("Ground").AddComponent<GroundGenerator>().GeneralPool = pool.AddComponent<GroundPool>();
        GameObject tile = ForestScene.Make("Tile", pool.transform);
        GameObject prefab = ForestScene.DoorRowStage("DesignStage", 3);
        GameObject placed = Object.Instantiate(prefab);
        placed.name = prefab.name;
        DEBUGGameDesignHelper helper = Make("Helper").AddComponent<DEBUGGameDesignHelper>();
        helper.prefab = prefab;
        helper.ForceEndJourney = helper.TurnoffGeneralGround = true;
        Engine.Step(Frame);
        Assert.Same(placed.GetComponent<EventGround>(), scene.State.CurrentEventStage);
        Assert.True(scene.GhostGirl.DEBUGForceEndJourney && tile.activeSelf);
        Engine.Run(1.1f);
        Assert.False(tile.activeSelf);
    }
}
