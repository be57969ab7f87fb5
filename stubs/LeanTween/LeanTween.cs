// Stand-in for the LeanTween tween library: the tween factory, cancel, and the hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts tweens on game objects. Every frame the hidden runner advances each tween by
/// Time.deltaTime; tweens on inactive objects keep running. A tween reads its start value when
/// its delay ends.
/// </summary>
public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static LeanTweenRunner runner;

    /// <summary>Creates the hidden "~LeanTween" object whose Update drives all tweens.</summary>
    public static void init()
    {
        if (runner == null) runner = new GameObject("~LeanTween").AddComponent<LeanTweenRunner>();
    }

    // ---- Transform tweens ----

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        return tweenVector(go, time, () => t.localPosition, v => t.localPosition = v, to);
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return tweenFloat(go, time, () => t.localPosition.x,
            v => { Vector3 p = t.localPosition; p.x = v; t.localPosition = p; }, to);
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return tweenFloat(go, time, () => t.localPosition.y,
            v => { Vector3 p = t.localPosition; p.y = v; t.localPosition = p; }, to);
    }

    public static LTDescr moveLocalZ(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return tweenFloat(go, time, () => t.localPosition.z,
            v => { Vector3 p = t.localPosition; p.z = v; t.localPosition = p; }, to);
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Transform t = go.transform;
        return tweenVector(go, time, () => t.localScale, v => t.localScale = v, to);
    }

    public static LTDescr scaleX(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return tweenFloat(go, time, () => t.localScale.x,
            v => { Vector3 s = t.localScale; s.x = v; t.localScale = s; }, to);
    }

    public static LTDescr scaleY(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return tweenFloat(go, time, () => t.localScale.y,
            v => { Vector3 s = t.localScale; s.y = v; t.localScale = s; }, to);
    }

    /// <summary>Turns localEulerAngles to toEuler, each angle the short way round.</summary>
    public static LTDescr rotateLocal(GameObject go, Vector3 toEuler, float time)
    {
        Transform t = go.transform;
        Vector3 start = toEuler, delta = new Vector3(0f, 0f, 0f);
        LTDescr d = add(go, time);
        d.begin = () =>
        {
            start = t.localEulerAngles;
            delta = new Vector3(shortAngle(toEuler.x - start.x), shortAngle(toEuler.y - start.y),
                shortAngle(toEuler.z - start.z));
        };
        d.apply = r => t.localEulerAngles = new Vector3(start.x + delta.x * r, start.y + delta.y * r,
            start.z + delta.z * r);
        return d;
    }

    /// <summary>Rotates by a total of degrees about a local axis.</summary>
    public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float degrees, float time)
    {
        Transform t = go.transform;
        float length = MathF.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
        Vector3 unit = length > 0f ? new Vector3(axis.x / length, axis.y / length, axis.z / length) : axis;
        Quaternion start = t.localRotation;
        LTDescr d = add(go, time);
        d.begin = () => start = t.localRotation;
        d.apply = r => t.localRotation = start * Quaternion.AngleAxis(degrees * r, unit);
        return d;
    }

    // ---- UI and colour tweens ----

    /// <summary>Moves anchoredPosition.x of a UI element.</summary>
    public static LTDescr moveX(RectTransform rt, float to, float time)
    {
        return tweenFloat(rt.gameObject, time, () => rt.anchoredPosition.x,
            v => { Vector2 p = rt.anchoredPosition; p.x = v; rt.anchoredPosition = p; }, to);
    }

    /// <summary>Moves anchoredPosition.y of a UI element.</summary>
    public static LTDescr moveY(RectTransform rt, float to, float time)
    {
        return tweenFloat(rt.gameObject, time, () => rt.anchoredPosition.y,
            v => { Vector2 p = rt.anchoredPosition; p.y = v; rt.anchoredPosition = p; }, to);
    }

    /// <summary>Fades the alpha of the Text on the element's object.</summary>
    public static LTDescr alphaText(RectTransform rt, float to, float time)
    {
        Text text = rt.gameObject.GetComponent<Text>();
        return tweenFloat(rt.gameObject, time, () => text.color.a,
            v => { Color c = text.color; c.a = v; text.color = c; }, to);
    }

    /// <summary>Tweens the colour of the object's Renderer material.</summary>
    public static LTDescr color(GameObject go, Color to, float time)
    {
        Color start = to;
        LTDescr d = add(go, time);
        d.begin = () => start = go.GetComponent<Renderer>().material.color;
        d.apply = r =>
        {
            Color c = start;
            c.r = lerp(start.r, to.r, r);
            c.g = lerp(start.g, to.g, r);
            c.b = lerp(start.b, to.b, r);
            c.a = lerp(start.a, to.a, r);
            go.GetComponent<Renderer>().material.color = c;
        };
        return d;
    }

    // ---- Values and calls ----

    /// <summary>Calls callOnUpdateRatio(value, ratio) each frame as value goes from..to.</summary>
    public static LTDescr value(GameObject go, Action<float, float> callOnUpdateRatio, float from, float to, float time)
    {
        LTDescr d = null;
        d = tweenFloat(go, time, () => from, v => callOnUpdateRatio(v, d.passRatio), to);
        return d;
    }

    /// <summary>Calls callback after delay seconds; cannot be cancelled by an object.</summary>
    public static LTDescr delayedCall(float delay, Action callback)
    {
        return delayedCall(null, delay, callback);
    }

    /// <summary>Calls callback after delay seconds; cancel(go) drops it.</summary>
    public static LTDescr delayedCall(GameObject go, float delay, Action callback)
    {
        return add(go, 0f).setDelay(delay).setOnComplete(callback);
    }

    /// <summary>Drops every tween on go without calling onComplete.</summary>
    public static void cancel(GameObject go)
    {
        cancel(go, false);
    }

    /// <summary>Drops every tween on go; with callOnComplete, calls their onComplete.</summary>
    public static void cancel(GameObject go, bool callOnComplete)
    {
        if ((object)go == null) return;
        List<LTDescr> removed = tweens.FindAll(d => (object)d.target == (object)go);
        foreach (LTDescr d in removed)
        {
            d.done = true;
            tweens.Remove(d);
        }
        if (!callOnComplete) return;
        foreach (LTDescr d in removed) d.complete();
    }

    /// <summary>Advances every tween; called by the runner each frame.</summary>
    internal static void update(float dt)
    {
        // A copy, so callbacks may start or cancel tweens meanwhile.
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.done || !d.step(dt)) continue;
            d.done = true;
            tweens.Remove(d);
            d.complete();
        }
    }

    // ---- Helpers ----

    private static LTDescr add(GameObject go, float time)
    {
        init();
        LTDescr d = new LTDescr { target = go, time = time };
        tweens.Add(d);
        return d;
    }

    private static LTDescr tweenFloat(GameObject go, float time, Func<float> get, Action<float> set, float to)
    {
        LTDescr d = add(go, time);
        float start = to;
        d.begin = () => start = d.hasFrom ? d.from : get();
        d.apply = r => set(lerp(start, to, r));
        return d;
    }

    private static LTDescr tweenVector(GameObject go, float time, Func<Vector3> get, Action<Vector3> set, Vector3 to)
    {
        LTDescr d = add(go, time);
        Vector3 start = to;
        d.begin = () => start = get();
        d.apply = r => set(new Vector3(lerp(start.x, to.x, r), lerp(start.y, to.y, r), lerp(start.z, to.z, r)));
        return d;
    }

    private static float lerp(float a, float b, float r)
    {
        return a + (b - a) * r;
    }

    // Wraps an angle difference into -180..180.
    private static float shortAngle(float degrees)
    {
        return degrees - 360f * MathF.Floor((degrees + 180f) / 360f);
    }
}

/// <summary>The hidden component whose Update the engine calls every frame.</summary>
internal class LeanTweenRunner : MonoBehaviour
{
    private void Update()
    {
        LeanTween.update(Time.deltaTime);
    }
}
