/*
 * Runs transform and NGUI alpha tweens as coroutines on this behaviour, each driven by a
 * TransformData payload. Awake fills the public delegate fields with the coroutine methods.
 * PlayAnimation starts one by the delegate's method name, so the coroutine runs on this component
 * even when the payload names another GameObject as its target. Most tweens write the start value,
 * then each frame add Time.deltaTime and write an unclamped lerp at the eased fraction from
 * Evaludate. They finish with the value at the full time and call Release on the payload.
 */
using System;
using System.Collections;
using UnityEngine;


public class TransformBehaviour : MonoBehaviour
{
	/// <summary>
	/// Only the assigned method's name is used when starting, so anything stored here must be a
	/// coroutine method of this behaviour taking one object argument.
	/// </summary>
	public Func<IEnumerator, object> moveLocalFunc;
	public Func<IEnumerator, object> moveLocalRelativeFunc;
    public Func<IEnumerator, object> moveLocalFuncWithCurveAnimation;
    public Func<IEnumerator, object> moveWorldFunc;
	public Func<IEnumerator, object> moveWorldFuncLegacy;
	public Func<IEnumerator, object> moveWorldFuncWithCurveAnimation;
	public Func<IEnumerator, object> scaleFunc;
    public Func<IEnumerator, object> scaleVector3Func;
    public Func<IEnumerator, object> alphaFunc;
	public Func<IEnumerator, object> localRotateFunc;
    public Func<IEnumerator, object> rotateAroundFunc;
    
	
	/// <summary>
	/// These fields stay null until Awake runs, and PlayAnimation skips a null delegate, so
	/// requests made before then do nothing.
	/// </summary>
	protected void Awake()
	{
		moveLocalFunc = TMoveLocalCoroutine;
		moveLocalRelativeFunc = TMoveLocalRelativeCoroutine;
        moveLocalFuncWithCurveAnimation = TMoveLocalWithCurveAnimationCoroutine;
        moveWorldFunc = TMoveWorldCoroutine;
		moveWorldFuncLegacy = TLegacyMoveWorldCoroutine;
		scaleFunc = TScaleCoroutine;
        scaleVector3Func = TScaleVector3Coroutine;
        alphaFunc = TAlphaCoroutine;
        localRotateFunc = TLocalRotateCoroutine;
        rotateAroundFunc = TRotateAroundCoroutine;
	}

	/// <summary>
	/// The string form of StartCoroutine looks the method up on this behaviour and passes tData as
	/// its only argument. Inactive objects are skipped, and an exception during the start is logged
	/// instead of thrown.
	/// </summary>
	public void PlayAnimation<T>(Func<IEnumerator, object> func, TransformData<T> tData)
	{
		if (func != null && gameObject.activeSelf && this != null)
		{
			try
			{
				StartCoroutine(func.Method.Name, tData);
			}
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }
		}
	}

	/// <summary>
	/// With time 1 at 60 fps this takes about 60 frames. accumTime usually passes time on the last
	/// frame, so the write after the loop lands exactly on Evaludate(time). A zero or negative time
	/// skips the loop and jumps straight to that value.
	/// </summary>
	public virtual IEnumerator TMoveLocalCoroutine(object obj)
	{
		TransformData<Vector3> tData = (TransformData<Vector3>)obj;

		GameObject target = gameObject;

		if (tData.target != null)
			target = tData.target;

		target.transform.localPosition = tData.startValue;

		float accumTime = 0;

		while (accumTime < tData.time)
		{
			accumTime += Time.deltaTime;

			target.transform.localPosition = Vector3.LerpUnclamped(tData.startValue, tData.targetValue, tData.Evaludate(accumTime));

            yield return null;
		}

        target.transform.localPosition = Vector3.LerpUnclamped(tData.startValue, tData.targetValue, tData.Evaludate(tData.time));

        tData.Release();
    }

    /// <summary>
    /// Each frame re-reads the current local position and adds startValue plus (targetValue minus
    /// startValue) times the eased fraction, layering on whatever else moved the target. Example:
    /// start zero, target (1,0,0) and fraction 0.5 move it 0.5 on x that frame, and the steps
    /// accumulate across frames.
    /// </summary>
    public virtual IEnumerator TMoveLocalRelativeCoroutine(object obj)
    {
        TransformData<Vector3> tData = (TransformData<Vector3>)obj;

        GameObject target = gameObject;

        if (tData.target != null)
            target = tData.target;

        float accumTime = 0;
        Vector3 localPosition = Vector3.zero;

        while (accumTime < tData.time)
        {
            accumTime += Time.deltaTime;

            localPosition = target.transform.localPosition;

            target.transform.localPosition = Vector3.LerpUnclamped(localPosition + tData.startValue, localPosition + tData.targetValue, tData.Evaludate(accumTime));

            yield return null;
        }

        localPosition = target.transform.localPosition;

        target.transform.localPosition = Vector3.LerpUnclamped(localPosition + tData.startValue, localPosition + tData.targetValue, tData.Evaludate(tData.time));

        tData.Release();
    }
    
    public virtual IEnumerator TMoveLocalWithCurveAnimationCoroutine(object obj)
    {
        TransformData<Vector3> tData = (TransformData<Vector3>)obj;

        // Builds an offset perpendicular to the travel line in the XY plane. Example: start
        // (0,0,0) and target (4,0,0) give side (-4,0,0), and crossing its direction with forward
        // yields (0,1,0), scaled to length 4.
        Vector3 side = tData.startValue - tData.targetValue;
        float distance = side.magnitude;
        Vector3 sideDir = Vector3.Cross(side.normalized, Vector3.forward);

        side = sideDir * distance;

        // With int bounds the upper bound is excluded, so this is 0 or 1 and the side flips with
        // even odds.
        int rand = UnityEngine.Random.Range(0, 2);

        if (rand == 0)
            side = -side;

        GameObject target = gameObject;

        if (tData.target != null)
            target = tData.target;

        // In the example the offset length becomes 0.4 to 2. Equal start and target give a zero
        // side, so there is no sideways arc.
        side *= UnityEngine.Random.Range(0.1f, 0.5f);

        // Runs an eased absolute move together with a relative bounce that adds the sideways
        // offset on top of it. Both get fresh payloads from Init, so only tData is released here,
        // after the same duration.
        StartCoroutine(moveLocalFunc.Method.Name, TransformData<Vector3>.Init(tData.startValue, tData.targetValue, tData.time, target, TransformMethod.EaseIn));
        StartCoroutine(moveLocalRelativeFunc.Method.Name, TransformData<Vector3>.Init(Vector3.zero, side, tData.time, target, TransformMethod.Bounce));

        yield return new WaitForSeconds(tData.time);

        tData.Release();
    }

    /// <summary>
    /// Same timing as TMoveLocalCoroutine but in world space.
    /// </summary>
    public virtual IEnumerator TMoveWorldCoroutine(object obj)
	{
		TransformData<Vector3> tData = (TransformData<Vector3>)obj;

		GameObject target = gameObject;

		if (tData.target != null)
			target = tData.target;

		target.transform.position = tData.startValue;

		float accumTime = 0;

		while(accumTime <tData.time)
		{
			accumTime += Time.deltaTime;

			target.transform.position = Vector3.LerpUnclamped(tData.startValue, tData.targetValue, tData.Evaludate(accumTime));

			yield return null;
		}

        target.transform.position = Vector3.LerpUnclamped(tData.startValue, tData.targetValue, tData.Evaludate(tData.time));

        tData.Release();
    }

	/// <summary>
	/// Moves at a constant speed of totalDistance / time, re-aiming from the current position each
	/// frame, and snaps once the summed step lengths reach the distance. Example: distance 10 over
	/// time 2 gives 5 units per second. Equal start and target make the distance zero, so the first
	/// frame snaps and ends.
	/// </summary>
	public virtual IEnumerator TLegacyMoveWorldCoroutine(object obj)
	{
		TransformData<Vector3> tData = (TransformData<Vector3>)obj;

		Vector3 originPosition = tData.startValue;
		Vector3 targetPosition = tData.targetValue;
		Vector3 dir = targetPosition - originPosition;
		float totalDistance = Vector3.Distance(targetPosition, originPosition);
		float accumDistance = 0;
		float time = tData.time;

        GameObject target = gameObject;

        if (tData.target != null)
            target = tData.target;

        // The loop reads the moved target's transform as the current position.
        target.transform.position = originPosition;

		while(true)
		{
			dir = (targetPosition - target.transform.position).normalized * totalDistance;

			Vector3 deltaPosition = dir * Time.deltaTime / time;
			accumDistance += deltaPosition.magnitude;

			if (accumDistance < totalDistance)
                target.transform.position += deltaPosition;
			else
			{
                target.transform.position = targetPosition;
				yield break;
			}

			yield return null;
		}
	}

    /// <summary>
    /// No correction follows the loop, so the total turn is angle times the summed deltaTime, which
    /// can exceed angle times time by up to one frame's share.
    /// </summary>
    public virtual IEnumerator TRotateAroundCoroutine(object obj)
    {
        TransformData<Vector3, float> tData = (TransformData<Vector3, float>)obj;

        Vector3 point = tData.value1;
        float angle = tData.value2;
        float time = tData.time;
        GameObject target = gameObject;

        if (tData.target != null)
            target = tData.target;

        float accumTime = 0;

        float startAngle = Vector3.Angle(point, target.transform.position);

        while (accumTime < time)
        {
            accumTime += Time.deltaTime;

            // Rotation is applied at angle degrees per second about the Z axis, on the target.
            target.transform.RotateAround(point, Vector3.forward, angle * Time.deltaTime);

            yield return null;
        }

        tData.Release();

        yield break;
    }

    /// <summary>
    /// Turns a total of angle degrees along the easing curve; startAngle cancels because only
    /// differences of the interpolated angle are applied. Example: angle 90 with a final eased
    /// value of 1 turns exactly 90 degrees.
    /// </summary>
    public virtual IEnumerator TNewRotateAroundCoroutine(object obj)
    {
        TransformData<Vector3, float> tData = (TransformData<Vector3, float>)obj;

        Vector3 point = tData.value1;
        float angle = tData.value2;
        float time = tData.time;
        GameObject target = gameObject;

        if (tData.target != null)
            target = tData.target;

        float accumTime = 0;

        float startAngle = Vector3.Angle(point, target.transform.position);
        float targetAngle = startAngle + angle;
        float prevAngle = startAngle;

        while (accumTime < time)
        {
            accumTime += Time.deltaTime;

            // Each frame rotates by the change in the interpolated angle since the previous frame.
            float curAngle = Mathf.LerpUnclamped(startAngle, targetAngle, tData.Evaludate(accumTime));
            target.transform.RotateAround(point, Vector3.forward, curAngle - prevAngle);
            prevAngle = curAngle;

            yield return null;
        }

        // Applies what remains up to the angle at the full time, so accumTime running past time
        // adds no extra turn.
        target.transform.RotateAround(point, Vector3.forward, Mathf.LerpUnclamped(startAngle, targetAngle, tData.Evaludate(tData.time)) - prevAngle);

        tData.Release();

        yield break;
    }
    
	/// <summary>
	/// Writes an absolute angle about Z, replacing any X or Y rotation; a lerp at 0 is simply
	/// startValue.
	/// </summary>
	public virtual IEnumerator TLocalRotateCoroutine(object obj)
	{
		TransformData<float> tData = (TransformData<float>)obj;

		GameObject target = gameObject;

		if (tData.target != null)
			target = tData.target;

		target.transform.localRotation = Quaternion.AngleAxis(Mathf.LerpUnclamped(tData.startValue, tData.targetValue, 0), Vector3.forward); 

		float accumTime = 0;

		while(accumTime < tData.time)
        {
            accumTime += Time.deltaTime;

            target.transform.localRotation = Quaternion.AngleAxis(Mathf.LerpUnclamped(tData.startValue, tData.targetValue, tData.Evaludate(accumTime)), Vector3.forward);

            yield return null;
        }

        target.transform.localRotation = Quaternion.AngleAxis(Mathf.LerpUnclamped(tData.startValue, tData.targetValue, tData.Evaludate(tData.time)), Vector3.forward);

        tData.Release();
    }

    /// <summary>
    /// All three axes get the same factor, so a non-uniform starting scale is lost.
    /// </summary>
    public IEnumerator TScaleCoroutine(object obj)
	{
		TransformData<float> tfData = (TransformData<float>)obj;

		GameObject target = gameObject;

		if (tfData.target != null)
			target = tfData.target;

        target.transform.localScale = Vector3.one * tfData.startValue; 

		float accumTime = 0;

		while(accumTime < tfData.time)
		{
			accumTime += Time.deltaTime;

			target.transform.localScale = Vector3.one * Mathf.LerpUnclamped(tfData.startValue, tfData.targetValue, tfData.Evaludate(accumTime));

            yield return null;
		}

        target.transform.localScale = Vector3.one * Mathf.LerpUnclamped(tfData.startValue, tfData.targetValue, tfData.Evaludate(tfData.time));

        tfData.Release();
    }

    /// <summary>
    /// Per-axis interpolation with one eased fraction gives the same result as a single
    /// Vector3.LerpUnclamped.
    /// </summary>
    public IEnumerator TScaleVector3Coroutine(object obj)
    {
        TransformData<Vector3> tfData = (TransformData<Vector3>)obj;

        GameObject target = gameObject;

        if (tfData.target != null)
            target = tfData.target;

        target.transform.localScale = tfData.startValue;

        Vector3 scale = tfData.startValue;
        float accumTime = 0;
        while (accumTime < tfData.time)
        {
            accumTime += Time.deltaTime;

            scale.x = Mathf.LerpUnclamped(tfData.startValue.x, tfData.targetValue.x, tfData.Evaludate(accumTime));
            scale.y = Mathf.LerpUnclamped(tfData.startValue.y, tfData.targetValue.y, tfData.Evaludate(accumTime));
            scale.z = Mathf.LerpUnclamped(tfData.startValue.z, tfData.targetValue.z, tfData.Evaludate(accumTime));

            target.transform.localScale = scale;

            yield return null;
        }

        scale.x = Mathf.LerpUnclamped(tfData.startValue.x, tfData.targetValue.x, tfData.Evaludate(tfData.time));
        scale.y = Mathf.LerpUnclamped(tfData.startValue.y, tfData.targetValue.y, tfData.Evaludate(tfData.time));
        scale.z = Mathf.LerpUnclamped(tfData.startValue.z, tfData.targetValue.z, tfData.Evaludate(tfData.time));

        target.transform.localScale = scale;

        tfData.Release();
    }

    /// <summary>
    /// Changes alpha at a constant rate of the absolute difference over time, with dir giving the
    /// sign. Example: start 1, target 0 and time 0.5 give dir -1 and 2 per second, snapping to 0
    /// when the steps sum to 1.
    /// </summary>
    public IEnumerator LegacyAlphaCoroutine(object obj)
	{
		TransformData<float> tfData = (TransformData<float>)obj;

		float targetAlpha = tfData.targetValue;
		float time = tfData.time;
		float totalAlpha = tfData.targetValue - tfData.startValue;
		float dir = 1f;

		if (totalAlpha < 0f)
			dir *= -1f;

		totalAlpha = Mathf.Abs(totalAlpha);

		float accumAlpha = 0f;
		float deltaAlpha = 0f;

		UIRect rect = GetComponent<UIRect>();

		if (tfData.target != null)
			rect = tfData.target.GetComponent<UIRect>();

		if (rect == null)
		{
			Debug.LogWarning(name + " has no UIRect(NGUI) to transform Alpha.");
			yield break;
		}

		rect.alpha = tfData.startValue;

		while(true)
		{
			deltaAlpha = Time.deltaTime * totalAlpha / time;
			accumAlpha += deltaAlpha;

			if (accumAlpha < totalAlpha)
				rect.alpha += (deltaAlpha * dir);
			else
			{
				rect.alpha = tfData.targetValue;
				yield break;
			}

			yield return null;
		}
	}

	public IEnumerator TAlphaCoroutine(object obj)
	{
		TransformData<float> tfData = (TransformData<float>)obj;

		UIRect rect = GetComponent<UIRect>();

		// A given target replaces the lookup, so a target without a UIRect stops the fade even if
		// this object has one.
		if (tfData.target != null)
			rect = tfData.target.GetComponent<UIRect>();

		// This exit leaves alpha untouched and skips Release.
		if (rect == null)
		{
			Debug.LogWarning(name + " has no UIRect(NGUI) to transform Alpha.");
			yield break;
		}

		rect.alpha = tfData.startValue;

		float accumTime = 0;

		while (accumTime < tfData.time)
		{
			accumTime += Time.deltaTime;

			rect.alpha = Mathf.LerpUnclamped(tfData.startValue, tfData.targetValue, tfData.Evaludate(accumTime));

			yield return null;
		}

        rect.alpha = Mathf.LerpUnclamped(tfData.startValue, tfData.targetValue, tfData.Evaludate(tfData.time));

        tfData.Release();
    }
}
