// Stands in for NGUI's UITweener: runs a value from 'from' to 'to' over frames, then reports the end.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Update advances a factor by frame time over duration, wraps or mirrors it for Loop and PingPong,
/// and eases it into OnUpdate. A Once tween then samples its end, disables itself and runs its
/// finish callbacks.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public static UITweener current;

    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    // When set, maps the eased factor once more.
    public AnimationCurve animationCurve;
    public bool ignoreTimeScale = true;
    public float delay = 0f;
    public float duration = 1f;
    public bool steeperCurves = false;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    // Receives callWhenFinished with this tweener as its argument.
    public GameObject eventReceiver;
    public string callWhenFinished;

    bool mStarted;
    float mDelayLeft;
    float mFactor;
    bool mForward = true;

    protected void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

        // The first frame only starts the clock, as in NGUI.
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
            delta = 0f;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            if (mDelayLeft > 0f) return;
            // Only the time past the delay is used, so with delay 0.5 and 0.2 s frames the third
            // frame advances by 0.1 s; NGUI adds the whole frame.
            delta = -mDelayLeft;
            mDelayLeft = 0f;
        }

        float step = duration > 0f ? delta / duration : 1f;
        mFactor += mForward ? step : -step;

        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= (float)Math.Floor(mFactor);
            else if (mFactor < 0f) mFactor += (float)Math.Ceiling(-mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 2f - mFactor;
                mForward = false;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mForward = true;
            }
        }

        if (style == Style.Once && (duration <= 0f || (mForward ? mFactor >= 1f : mFactor <= 0f)))
            Finish();
        else
            Sample(mFactor, false);
    }

    void Finish()
    {
        mFactor = Math.Clamp(mFactor, 0f, 1f);
        Sample(mFactor, true);
        enabled = false;
        if (current == this) return;

        UITweener before = current;
        current = this;
        try
        {
            if (onFinished != null && onFinished.Count > 0)
            {
                List<EventDelegate> calls = new List<EventDelegate>(onFinished);
                onFinished.RemoveAll(d => d != null && d.oneShot);
                EventDelegate.Execute(calls);
            }
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
        finally
        {
            current = before;
        }
    }

    public void Sample(float factor, bool isFinished)
    {
        float t = Math.Clamp(factor, 0f, 1f);
        float v = Ease(method, t, steeperCurves);
        if (animationCurve != null) v = animationCurve.Evaluate(v);
        OnUpdate(v, isFinished);
    }

    static float Ease(Method method, float t, bool steeper)
    {
        const float halfPi = (float)(Math.PI * 0.5);
        switch (method)
        {
            case Method.EaseIn:
                {
                    float v = 1f - MathF.Cos(t * halfPi);
                    return steeper ? v * v : v;
                }
            case Method.EaseOut:
                {
                    float v = MathF.Sin(t * halfPi);
                    return steeper ? 1f - (1f - v) * (1f - v) : v;
                }
            case Method.EaseInOut:
                {
                    // This is a cosine curve, with smoothstep for steeperCurves; NGUI uses t minus
                    // sin(2πt)/2π, so only 0, 0.5 and 1 map the same.
                    float v = 0.5f - 0.5f * MathF.Cos(t * MathF.PI);
                    return steeper ? v * v * (3f - 2f * v) : v;
                }
            case Method.BounceIn:
                return Bounce(t);
            case Method.BounceOut:
                return 1f - Bounce(1f - t);
        }
        return t;
    }

    // Rises to 1 with three shrinking bounces on the way.
    static float Bounce(float t)
    {
        const float k = 7.5625f;
        if (t < 1f / 2.75f) return k * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return k * t * t + 0.984375f;
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    // Adds the tweener to go or reuses the one there, and restarts it from the beginning.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mForward = true;
        comp.mFactor = 0f;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.animationCurve = null;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.onFinished.Clear();
        comp.enabled = true;
        return comp;
    }

    // A zero-length tween set up by Begin jumps to its end at once, without reporting it.
    protected void EndAtOnceIfInstant()
    {
        if (duration > 0f) return;
        Sample(1f, true);
        enabled = false;
    }
}
