// Stand-in for the LeanTween tween library: one running tween and its chainable settings.
using System;
using UnityEngine;

/// <summary>
/// A single tween. The LeanTween factory methods fill in how it reads its start value and how it
/// shows a given eased ratio; the setXxx methods return the tween itself for chaining.
/// </summary>
public class LTDescr
{
    private enum Loop { None, PingPong, Repeat }

    internal GameObject target;      // what cancel(go) matches; null for a plain delayedCall
    internal float time;             // length of one pass, seconds
    internal Action begin;           // reads the start value when the delay ends
    internal Action<float> apply;    // shows an eased ratio (may leave 0..1 for easeOutBack)
    internal float passRatio;        // linear progress within the current pass (for value())
    internal bool hasFrom;           // setFrom was called: begin uses from instead of reading
    internal float from;
    internal bool done;              // finished or cancelled

    private float delay;
    private float elapsed;
    private bool started;
    private LeanTweenType ease = LeanTweenType.linear;
    private float overshoot = 1.70158f;
    private Loop loop = Loop.None;
    private int loopCount;
    private Action onComplete;
    private Action<object> onCompleteObject;
    private object onCompleteParam;

    public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
    public LTDescr setEaseInCubic() { return setEase(LeanTweenType.easeInCubic); }
    public LTDescr setEaseOutCubic() { return setEase(LeanTweenType.easeOutCubic); }
    public LTDescr setEaseInOutQuad() { return setEase(LeanTweenType.easeInOutQuad); }
    public LTDescr setEaseInOutCirc() { return setEase(LeanTweenType.easeInOutCirc); }
    public LTDescr setEaseInCirc() { return setEase(LeanTweenType.easeInCirc); }
    public LTDescr setEaseOutBack() { return setEase(LeanTweenType.easeOutBack); }
    public LTDescr setEaseOutQuart() { return setEase(LeanTweenType.easeOutQuart); }
    public LTDescr setEaseOutQuad() { return setEase(LeanTweenType.easeOutQuad); }

    /// <summary>The "s" constant of easeOutBack (default 1.70158); larger overshoots further.</summary>
    public LTDescr setOvershoot(float amount) { overshoot = amount; return this; }

    /// <summary>Start value for single-value tweens, used instead of reading the object.</summary>
    public LTDescr setFrom(float value) { from = value; hasFrom = true; return this; }

    public LTDescr setDelay(float seconds) { delay = seconds; return this; }

    /// <summary>n there-and-back cycles, ending at the start value; n &lt; 1 (or none) is forever.</summary>
    public LTDescr setLoopPingPong(int n = -1) { loop = Loop.PingPong; loopCount = n; return this; }

    /// <summary>n passes in all, each restarting from the start value; n &lt; 1 is forever.</summary>
    public LTDescr setRepeat(int n) { loop = Loop.Repeat; loopCount = n; return this; }

    public LTDescr setOnComplete(Action callback) { onComplete = callback; onCompleteObject = null; return this; }
    public LTDescr setOnComplete(Action<object> callback) { onCompleteObject = callback; onComplete = null; return this; }
    public LTDescr setOnCompleteParam(object param) { onCompleteParam = param; return this; }

    /// <summary>Advances by dt seconds; returns true when the tween has just finished.</summary>
    internal bool step(float dt)
    {
        if (!started)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;            // time left over after the delay counts towards the tween
            started = true;
            if (begin != null) begin();
        }
        if (time <= 0f)
        {
            show(1f);
            return true;
        }
        bool forever = loop != Loop.None && loopCount < 1;
        int passes = loop == Loop.PingPong ? 2 * loopCount : loop == Loop.Repeat ? loopCount : 1;
        elapsed += dt;
        if (!forever && elapsed >= passes * time)
        {
            show(loop == Loop.PingPong ? 0f : 1f);
            return true;
        }
        if (forever) elapsed %= loop == Loop.PingPong ? 2f * time : time;
        int pass = (int)(elapsed / time);
        float t = elapsed / time - pass;
        if (loop == Loop.PingPong && pass % 2 == 1) t = 1f - t;   // the way back
        show(t);
        return false;
    }

    /// <summary>Calls the onComplete callback that was set, if any.</summary>
    internal void complete()
    {
        if (onComplete != null) onComplete();
        if (onCompleteObject != null) onCompleteObject(onCompleteParam);
    }

    private void show(float t)
    {
        passRatio = t;
        if (apply != null) apply(eased(t));
    }

    // Standard ease formulas on t in 0..1.
    private float eased(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: return 1f - MathF.Pow(1f - t, 3f);
            case LeanTweenType.easeOutQuart: return 1f - MathF.Pow(1f - t, 4f);
            case LeanTweenType.easeInCirc: return 1f - MathF.Sqrt(1f - t * t);
            case LeanTweenType.easeInOutCirc:
                return t < 0.5f
                    ? (1f - MathF.Sqrt(1f - 4f * t * t)) / 2f
                    : (MathF.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
            case LeanTweenType.easeOutBack:
                float u = t - 1f;
                return 1f + (overshoot + 1f) * u * u * u + overshoot * u * u;
            default: return t;
        }
    }
}
