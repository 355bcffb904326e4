/*
 * Describes one tween of a value of type T: start and target values, a duration, an optional
 * GameObject and an easing curve. Evaludate turns elapsed time into a curve value. Instances come
 * either from constructors, which are not pooled, or from the static Init overloads, which draw
 * from a per-type queue and mark the instance releasable. Release resets a releasable instance's
 * time, target and curve and returns it to that queue. The caller must stop using the instance
 * afterwards, because a later Init can hand the same object out again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TransformData<T>
{
    /// <summary>
    /// Static fields are separate for each closed generic type, so TransformData&lt;Vector3&gt; and
    /// TransformData&lt;float&gt; keep different pools.
    /// </summary>
    public static Queue<TransformData<T>> pool = new Queue<TransformData<T>>();

    public T startValue;
    public T targetValue;
    public float time;
    public GameObject target;
    public AnimationCurve curve;

    /// <summary>
    /// True only for instances created through Init; it decides whether Release does anything.
    /// </summary>
    private bool release;

    public TransformData()
    {
        release = false;
        // Constructors without a curve argument default to the shared linear curve.
        curve = TransformData.linearCurve;
    }

    public TransformData(bool release)
    {
        this.release = release;
        curve = TransformData.linearCurve;
    }

    public TransformData(T startValue, T targetValue, float time)
    {
        this.startValue = startValue;
        this.targetValue = targetValue;
        this.time = time;
        this.target = null;
        this.release = false;
        curve = TransformData.linearCurve;
    }

    public TransformData(T startValue, T targetValue, float time, GameObject target)
    {
        this.startValue = startValue;
        this.targetValue = targetValue;
        this.time = time;
        this.target = target;
        this.release = false;
        curve = TransformData.linearCurve;
    }

    public TransformData(T startValue, T targetValue, float time, AnimationCurve curve)
    {
        this.startValue = startValue;
        this.targetValue = targetValue;
        this.time = time;
        this.target = null;
        this.curve = curve;
        this.release = false;
    }

    public TransformData(T startValue, T targetValue, float time, TransformMethod method)
    {
        this.startValue = startValue;
        this.targetValue = targetValue;
        this.time = time;
        this.target = null;
        this.release = false;
        // curve is still null here, so a method with no matching branch leaves this instance
        // without a curve.
        TransformData.SetCurveFromTransformMethod(ref curve, method);
    }

    public TransformData(T startValue, T targetValue, float time, GameObject target, AnimationCurve curve)
    {
        this.startValue = startValue;
        this.targetValue = targetValue;
        this.time = time;
        this.target = target;
        this.curve = curve;
        this.release = false;
    }

    public TransformData(T startValue, T targetValue, float time, GameObject target, TransformMethod method)
    {
        this.startValue = startValue;
        this.targetValue = targetValue;
        this.time = time;
        this.target = target;
        this.release = false;
        TransformData.SetCurveFromTransformMethod(ref curve, method);
    }

    public static TransformData<T> Init() { 
        TransformData<T> data = null;
        if (pool.Count > 0)
        {
            data = pool.Dequeue();
        }
        else
        {
            // An empty pool is refilled with 511 releasable instances and a 512th is returned
            // directly, so the first call allocates 512 objects.
            for (int i = 0; i < 511; i++)
            {
                pool.Enqueue(new TransformData<T>(true));
            }
            data = new TransformData<T>(true);
        }
        return data;
    }

    public static TransformData<T> Init(T startValue, T targetValue, float time)
    {
        // Every field is overwritten after taking an instance from the pool, so values left by its
        // previous user do not reach this tween.
        TransformData<T> data = TransformData<T>.Init();
        data.startValue = startValue;
        data.targetValue = targetValue;
        data.time = time;
        data.target = null;
        data.curve = TransformData.linearCurve;
        return data;
    }

    public static TransformData<T> Init(T startValue, T targetValue, float time, GameObject target)
    {
        TransformData<T> data = TransformData<T>.Init();
        data.startValue = startValue;
        data.targetValue = targetValue;
        data.time = time;
        data.target = target;
        data.curve = TransformData.linearCurve;
        return data;
    }

    public static TransformData<T> Init(T startValue, T targetValue, float time, AnimationCurve curve)
    {
        TransformData<T> data = TransformData<T>.Init();
        data.startValue = startValue;
        data.targetValue = targetValue;
        data.time = time;
        data.target = null;
        data.curve = curve;
        return data;
    }

    public static TransformData<T> Init(T startValue, T targetValue, float time, TransformMethod method)
    {
        TransformData<T> data = TransformData<T>.Init();
        data.startValue = startValue;
        data.targetValue = targetValue;
        data.time = time;
        data.target = null;
        // The curve is set only for a matching method. Otherwise the instance keeps linearCurve,
        // which both Release and the releasable constructor assign.
        TransformData.SetCurveFromTransformMethod(ref data.curve, method);
        return data;
    }

    public static TransformData<T> Init(T startValue, T targetValue, float time, GameObject target, AnimationCurve curve)
    {
        TransformData<T> data = TransformData<T>.Init();
        data.startValue = startValue;
        data.targetValue = targetValue;
        data.time = time;
        data.target = target;
        data.curve = curve;
        return data;
    }

    public static TransformData<T> Init(T startValue, T targetValue, float time, GameObject target, TransformMethod method)
    {
        TransformData<T> data = TransformData<T>.Init();
        data.startValue = startValue;
        data.targetValue = targetValue;
        data.time = time;
        data.target = target;
        TransformData.SetCurveFromTransformMethod(ref data.curve, method);
        return data;
    }

    public float Evaludate(float accumTime)
    {
        // A zero duration counts as already finished and returns 1 without touching the curve.
        // Otherwise elapsed time is normalized: with time 2 and accumTime 0.5, the curve is
        // sampled at 0.25.
        if (this.time == 0) { return 1;  }
        else{ return this.curve.Evaluate(accumTime / this.time); }
    }

    public void Release()
    {
        if (release)
        {
            // startValue and targetValue are not reset, so a parameterless Init may return an
            // instance that still holds them.
            this.time = 0;
            this.target = null;
            this.curve = TransformData.linearCurve;

            // Contains scans the whole queue and keeps the same instance from being queued twice
            // when Release is called more than once.
            if (pool.Contains(this) == false)
            {
                pool.Enqueue(this);
            }
        }
    }
}
