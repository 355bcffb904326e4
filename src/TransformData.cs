/*
 * Shared easing curves over time 0 to 1, plus a lookup that assigns one of them by
 * TransformMethod; TransformData<T> uses linearCurve as its default. Each curve is a single static
 * instance handed out by reference, so editing the keys of one changes every animation using it.
 */
using UnityEngine;

public static class TransformData
{
	public static void SetCurveFromTransformMethod( ref AnimationCurve curve, TransformMethod method )
    {
        // A method with no branch leaves the referenced curve untouched.
        if (method == TransformMethod.Linear)
        {
            curve = linearCurve;
        }
        else if (method == TransformMethod.EaseIn)
        {
            curve = easeInCurve;
        }
        else if (method == TransformMethod.EaseOut)
        {
            curve = easeOutCurve;
        }
        else if (method == TransformMethod.EaseInOut)
        {
            curve = easeInOutCurve;
        }
        else if (method == TransformMethod.Bounce)
        {
            curve = bounceCurve;
        }
        else if( method == TransformMethod.EaseOutElastic )
		{
		    curve = easeOutElasticCurve;
		}
        else if( method == TransformMethod.EaseOutBack )
        {
            curve = easeOutBackCurve;
        }
    }

    /// <summary>
    /// Keyframe arguments are time, value, in-tangent and out-tangent.
    /// </summary>
    public static AnimationCurve linearCurve = new AnimationCurve(
        new Keyframe(0, 0, 0, 1),
        new Keyframe(1, 1, 1, 0)
    );

    public static AnimationCurve easeInCurve = new AnimationCurve(
        new Keyframe(0, 0, 0, 0),
        new Keyframe(1, 1, 2, 0)
    );

    public static AnimationCurve easeOutCurve = new AnimationCurve(
        new Keyframe(0, 0, 0, 2),
        new Keyframe(1, 1, 0, 0)
    );

    /// <summary>
    /// Flat tangents at both ends give an S-shaped 3t² − 2t³ curve.
    /// </summary>
    public static AnimationCurve easeInOutCurve = new AnimationCurve(
        new Keyframe(0, 0, 0, 0),
        new Keyframe(1, 1, 0, 0)
    );

    /// <summary>
    /// The curve rises to 1 at the midpoint and returns to 0 at the end, so the animated value
    /// finishes back at its start.
    /// </summary>
    public static AnimationCurve bounceCurve = new AnimationCurve(
        new Keyframe(0, 0, 0, 4),
        new Keyframe(0.5f, 1f, 0, 0),
        new Keyframe(1, 0, -4, 0)
    );

    /// <summary>
    /// An out-tangent of 8 makes the curve overshoot past 1, to about 1.5 midway, before it settles
    /// at 1.
    /// </summary>
    public static AnimationCurve easeOutBackCurve = new AnimationCurve(
        new Keyframe(0, 0, 0, 8),
        new Keyframe(1, 1, 0, 0)
    );

	public static AnimationCurve easeOutElasticCurve = new AnimationCurve(
		new Keyframe(0, 0, 0, 4),
		new Keyframe(0.5f, 1, -1, 0),
		new Keyframe(1, 1, 0, 0)
    );
}
