using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pooled record of two values and a duration, handed to coroutines through
/// StartCoroutine(name, object); e.g. a pivot and an angle for the rotate-around coroutines.
/// </summary>
public class TransformData<T1, T2>
{
    /// <summary>
    /// Static per type pair, so each pair keeps its own pool.
    /// </summary>
    public static Queue<TransformData<T1, T2>> pool = new Queue<TransformData<T1, T2>>();

    public T1 value1;
    public T2 value2;
    public float time;
    public GameObject target;
    public AnimationCurve curve;

    // Only records made by Init go back to the pool.
    private bool release;

    private TransformData(bool release)
    {
        this.release = release;
        curve = TransformData.linearCurve;
    }

    public static TransformData<T1, T2> Init()
    {
        // Pooled records keep their earlier values; callers set the fields they use.
        if (pool.Count > 0)
        {
            return pool.Dequeue();
        }
        return new TransformData<T1, T2>(true);
    }

    public static TransformData<T1, T2> Init(T1 value1, T2 value2, float time)
    {
        TransformData<T1, T2> data = TransformData<T1, T2>.Init();
        data.value1 = value1;
        data.value2 = value2;
        data.time = time;
        data.target = null;
        data.curve = TransformData.linearCurve;
        return data;
    }

    public float Evaludate(float accumTime)
    {
        // Zero duration finishes at once; the curve is not clamped.
        if (this.time == 0) { return 1; }
        else { return this.curve.Evaluate(accumTime / this.time); }
    }

    public void Release()
    {
        if (release)
        {
            this.time = 0;
            this.target = null;
            this.curve = TransformData.linearCurve;

            if (pool.Contains(this) == false)
            {
                pool.Enqueue(this);
            }
        }
    }
}
