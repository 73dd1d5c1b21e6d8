// Stand-in for the LeanTween tweening library: tweens advance in the Update of a hidden object, inside the host loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    linear,
    easeInQuad, easeOutQuad, easeInOutQuad,
    easeOutCubic,
    easeInSine,
}

public class LTDescr
{
    internal GameObject target;
    internal float time;
    float delay, passed;
    internal Func<Action<float>> prepare;
    internal Action<float> onUpdate;
    Action<float> apply;
    LeanTweenType ease = LeanTweenType.linear;
    Action onStart, onComplete;
    int loops = 1, pass;
    bool pingPong, backward, started;
    internal bool done;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    // 0 or less loops without end.
    public LTDescr setLoopCount(int loopCount) { loops = pingPong ? 2 * Math.Max(loopCount, 0) : Math.Max(loopCount, 0); return this; }
    // No count or 0: endless; n: n times there and back.
    public LTDescr setLoopPingPong(int loops = 0) { pingPong = true; this.loops = 2 * Math.Max(loops, 0); return this; }

    // Advances by dt; true once the tween has ended.
    internal bool Tick(float dt)
    {
        if (target == null) return true;
        if (!started)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;
            started = true;
            onStart?.Invoke();
            apply = prepare();
        }
        passed += dt;
        float r = time > 0f ? Math.Min(passed / time, 1f) : 1f;
        apply(LeanTween.Ease(ease, backward ? 1f - r : r));
        if (r < 1f) return false;
        pass++;
        if (loops > 0 && pass >= loops) { onComplete?.Invoke(); return true; }
        passed = time > 0f ? Math.Min(passed - time, time) : 0f;
        if (pingPong) backward = !backward;
        return false;
    }
}

public static class LeanTween
{
    class Runner : MonoBehaviour
    {
        void Update() => Tick(Time.deltaTime);
    }

    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static GameObject runner;

    internal static void ResetState() { tweens.Clear(); runner = null; }

    static void Tick(float dt)
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.done) continue;
            bool end;
            try { end = d.Tick(dt); }
            catch (Exception e) { Debug.LogException(e); end = true; }
            if (end) { d.done = true; tweens.Remove(d); }
        }
    }

    static LTDescr Add(GameObject target, float time, Func<Action<float>> prepare)
    {
        if (runner == null)
        {
            runner = new GameObject("~LeanTween");
            runner.AddComponent<Runner>();
            UnityEngine.Object.DontDestroyOnLoad(runner);
        }
        var d = new LTDescr { target = target, time = time, prepare = prepare };
        tweens.Add(d);
        return d;
    }

    static float Lerp(float a, float b, float t) => a + (b - a) * t;

    // The start angle moved by whole turns to lie within half a turn of the end angle.
    static float Near(float from, float to)
    {
        while (from - to > 180f) from -= 360f;
        while (to - from > 180f) from += 360f;
        return from;
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr d = null;
        d = Add(gameObject, time, () => t => d.onUpdate?.Invoke(Lerp(from, to, t)));
        return d;
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
        => value(gameObject, from, to, time).setOnUpdate(callOnUpdate);

    // Tweens one vector of the object's transform from its value at the start toward the end that
    // aim makes of it; angles start within half a turn of their end.
    static LTDescr Tween(GameObject gameObject, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set,
        Func<Vector3, Vector3> aim, bool angles = false)
    {
        Transform tr = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            Vector3 a = get(tr), b = aim(a);
            if (angles) a = new Vector3(Near(a.x, b.x), Near(a.y, b.y), Near(a.z, b.z));
            return t => set(tr, Vector3.Lerp(a, b, t));
        });
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
        => Tween(gameObject, time, tr => tr.position, (tr, v) => tr.position = v, a => to);

    public static LTDescr moveY(GameObject gameObject, float to, float time)
        => Tween(gameObject, time, tr => tr.position, (tr, v) => tr.position = v, a => new Vector3(a.x, to, a.z));

    public static LTDescr moveZ(GameObject gameObject, float to, float time)
        => Tween(gameObject, time, tr => tr.position, (tr, v) => tr.position = v, a => new Vector3(a.x, a.y, to));

    public static LTDescr rotateX(GameObject gameObject, float to, float time)
        => Tween(gameObject, time, tr => tr.eulerAngles, (tr, v) => tr.eulerAngles = v, a => new Vector3(to, a.y, a.z), true);

    public static LTDescr rotateY(GameObject gameObject, float to, float time)
        => Tween(gameObject, time, tr => tr.eulerAngles, (tr, v) => tr.eulerAngles = v, a => new Vector3(a.x, to, a.z), true);

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
        => Tween(gameObject, time, tr => tr.localEulerAngles, (tr, v) => tr.localEulerAngles = v, a => to, true);

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
        => Tween(gameObject, time, tr => tr.localScale, (tr, v) => tr.localScale = v, a => to);

    // Fades the colour alpha of the object's TextMesh.
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        // Only a TextMesh colour is faded here, and an object without a TextMesh tweens nothing.
        // LeanTween itself fades the alpha of the object's renderer material colour.
        return Add(gameObject, time, () =>
        {
            TextMesh tm = gameObject.GetComponent<TextMesh>();
            if (tm == null) return t => { };
            float a = tm.color.a;
            return t => { Color c = tm.color; tm.color = new Color(c.r, c.g, c.b, Lerp(a, to, t)); };
        });
    }

    // Tweens the colour of the UI Text on the rect's object.
    public static LTDescr textColor(RectTransform rectTransform, Color to, float time)
    {
        return Add(rectTransform.gameObject, time, () =>
        {
            Text text = rectTransform.GetComponent<Text>();
            if (text == null) return t => { };
            Color a = text.color;
            return t => text.color = Color.Lerp(a, to, t);
        });
    }

    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr d in tweens)
            if (ReferenceEquals(d.target, gameObject)) d.done = true;
        tweens.RemoveAll(d => d.done);
    }

    internal static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad: return In(t, 2);
            case LeanTweenType.easeOutQuad: return Out(t, 2);
            case LeanTweenType.easeInOutQuad: return InOut(t, 2);
            case LeanTweenType.easeOutCubic: return Out(t, 3);
            case LeanTweenType.easeInSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
            default: return t;
        }
    }

    static float In(float t, int p) => MathF.Pow(t, p);
    static float Out(float t, int p) => 1f - MathF.Pow(1f - t, p);
    static float InOut(float t, int p) => t < 0.5f ? MathF.Pow(2f * t, p) / 2f : 1f - MathF.Pow(2f - 2f * t, p) / 2f;
}
