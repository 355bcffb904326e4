/*
 * Flies a collect sprite from a spawn position to a target with a homing curve, reusing the fields
 * of UIBlockCollectEffect. Set places the sprite and stores its id, color, score and target. Play
 * restarts MoveToTargetCoroutine, which sends Move_Start, steers until within 30 units, snaps to
 * the target, and sends Move_End with the stored values and final positions. It then passes the
 * object to GameObjectPool.Destroy. A scale change runs alongside: 0.5 to 1.0 in 0.2 s, then 1.0
 * to 0.3 over 0.7 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIDwarfCollectEffect : UIBlockCollectEffect
{
    /// <summary>
    /// position is both applied and kept as originPosition, the start of the first heading.
    /// </summary>
    override public void Set(string uid, int color, int score, Vector3 position, Vector3 targetPosition, GameObject target, string spriteName)
    {
        this.uid = uid;
        this.color = color;
        this.score = score;

        transform.localPosition = position;
        sprite.spriteName = spriteName;

        this.target = target;
        this.targetPosition = targetPosition;
        originPosition = position;
    }

    override public void Play()
    {
        System.Func<IEnumerator> func = MoveToTargetCoroutine;
        StopCoroutine(func.Method.Name);
        StartCoroutine(func.Method.Name);
    }

    IEnumerator MoveToTargetCoroutine()
    {
        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("uiBlockCollectEffect", this);

        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIBlockCollectEffect_Move_Start, userInfo);

        Vector3 dir = targetPosition - originPosition;
        dir.Normalize();
        float totalDistance = Vector3.Distance(targetPosition, originPosition);

        // The first heading is perpendicular to the straight line in the XY plane. Its side is
        // chosen at random, so the sprite first swings out left or right.
        Vector3 foward = Vector3.Cross(dir, Vector3.forward);

        // Random.Range(0, 2) yields 0 or 1; 0 becomes -1 to pick the side.
        int type = Random.Range(0, 2);
        if (type == 0)
            type = -1;
        foward *= type;

        float speed = 0.0f;
        float speedUp = 0.0f;

        speed = Random.Range(200.0f, 400.0f);
        speedUp = 1.0f;

        System.Func<IEnumerator> func = ScaleUpDownCoroutine;
        StartCoroutine(func.Method.Name);

        while (true)
        {
            dir = targetPosition - transform.localPosition;
            float distance = dir.magnitude;
            dir.Normalize();

            // The turn rate grows by 30 per second, so the heading bends toward the target ever
            // faster. Speed grows by 600 per second up to 1200, e.g. a start of 300 reaches the
            // cap after 1.5 s.
            speedUp += 30.0f * Time.deltaTime;
            speed += 600.0f * Time.deltaTime;

            foward += dir * speedUp * Time.deltaTime;
            foward.Normalize();

            speed = Mathf.Min(speed, 1200.0f);
            transform.localPosition += foward * speed * Time.deltaTime;

            // The distance is measured before this frame's move; the snap after the loop closes
            // the remaining gap.
            if (distance < 30.0f)
                break;

            yield return null;
        }

        transform.localPosition = targetPosition;

        // Adds to the same dictionary object that Move_Start sent.
        userInfo.Add("target", target);
        userInfo.Add("uid", uid);
        userInfo.Add("color", color);
        userInfo.Add("score", score);
        userInfo.Add("localPosition", transform.localPosition);
        userInfo.Add("position", transform.position);

        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UIBlockCollectEffect_Move_End, userInfo);

        GameObjectPool.Destroy(gameObject);
    }

    IEnumerator ScaleUpDownCoroutine()
    {
        System.Func<IEnumerator, object> func = ScaleCoroutine;
        yield return StartCoroutine(
            func.Method.Name,
            TransformData<float>.Init(
                0.5f,
                1.0f,
                0.2f
            )
        );

        // Not awaited, so this coroutine ends at once while the shrink continues.
        StartCoroutine(
            func.Method.Name,
            TransformData<float>.Init(
                1.0f,
                0.3f,
                0.7f
            )
        );
    }

    /// <summary>
    /// Each frame adds deltaTime × |target − start| / time and snaps to the target once the total
    /// is reached. E.g. 0.5 to 1.0 over 0.2 s at 60 fps steps about 0.042 and finishes in about 12
    /// frames; equal start and target snap on the first frame.
    /// </summary>
    IEnumerator ScaleCoroutine(object obj)
    {
        TransformData<float> tfData = (TransformData<float>)obj;
        transform.localScale = Vector3.one * tfData.startValue;

        float targetScale = tfData.targetValue;
        float time = tfData.time;
        float totalScale = tfData.targetValue - tfData.startValue;
        float dir = 1.0f;
        if (totalScale < 0.0f)
            dir = -dir;
        totalScale = Mathf.Abs(totalScale);

        float accumScale = 0.0f;
        float deltaScale = 0.0f;
        while (true)
        {
            deltaScale = Time.deltaTime * totalScale / time;
            accumScale += deltaScale;

            if (accumScale < totalScale)
                transform.localScale += Vector3.one * deltaScale * dir;
            else
            {
                transform.localScale = Vector3.one * tfData.targetValue;
                break;
            }

            yield return null;
        }
    }
}
