/*
 * Animates one confetti piece. On enable it resets to the local origin, picks one of four colors
 * at random, and starts three coroutines that run together. MoveStartCoroutine bursts to a random
 * offset with ease-out, drifts by a second random offset, fades out over the last 0.5 s and stops
 * every coroutine. ColorCoroutine shades the color by how edge-on the piece is, and
 * RotateCoroutine keeps launching short random spins. Each Vector2 range gives the minimum in x
 * and the maximum in y for Random.Range.
 */
using UnityEngine;
using System.Collections;

public class UIConfettiEffect : TransformBehaviour
{
    public Vector2 startRandomY;
    public Vector2 startRandomX;
    public Vector2 startRandomTime;

    public Vector2 downRandomY;
    public Vector2 downRandomX;
    public Vector2 downRandomTime;

    public Color color;
    public UISprite sprite;
    
    void OnEnable()
    {
        transform.localPosition = Vector3.zero;
        sprite = GetComponent<UISprite>();

        // The integer Random.Range excludes its maximum, so type is 0 to 3 and one of the four
        // branches always runs.
        int type = Random.Range(0, 4);
        if(type == 0)
            color = Color.red;
        else if (type == 1)
            color = Color.blue;
        else if (type == 2)
            color = Color.green;
        else if (type == 3)
            color = Color.yellow;

        sprite.color = color;

        // Started by name so that MoveStartCoroutine can stop it by name later; the other two can
        // only be ended by StopAllCoroutines.
        System.Func<IEnumerator> func = ColorCoroutine;
        StartCoroutine(func.Method.Name);
        StartCoroutine(MoveStartCoroutine());
        StartCoroutine(RotateCoroutine());
    }

    /// <summary>
    /// t is |angle to world forward − 90| / 90. Face-on (0° or 180°) gives t 1 and the full color;
    /// edge-on (90°) gives t 0 and each channel 0.5 lower. E.g. 45° gives t 0.5, so red 1.0 becomes
    /// 0.75.
    /// </summary>
    IEnumerator ColorCoroutine()
    {
        while (true)
        {
            Vector3 rot = transform.forward;
            float rotation = Vector3.Angle(Vector3.forward, rot);
            rotation = Mathf.Abs(rotation);
            rotation -= 90.0f;
            rotation = Mathf.Abs(rotation);

            float r = color.r;
            float g = color.g;
            float b = color.b;

            float t = rotation / 90.0f;
            r = Mathf.Lerp(r - 0.5f, r, t);
            g = Mathf.Lerp(g - 0.5f, g, t);
            b = Mathf.Lerp(b - 0.5f, b, t);

            sprite.color = new Color(r, g, b, 1.0f);
            yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
        }
    }

    IEnumerator MoveStartCoroutine()
    {
        Vector3 origin = transform.localPosition;
        Vector3 target = origin;
        // Offsets are added to the current position, so the drift later starts where the burst
        // ended.
        target.y += Random.Range(startRandomY.x, startRandomY.y);
        target.x += Random.Range(startRandomX.x, startRandomX.y);

        float time1 = Random.Range(startRandomTime.x, startRandomTime.y);
        StartCoroutine(
            moveLocalFunc.Method.Name,
            TransformData<Vector3>.Init(
                origin,
                target,
                time1,
                TransformMethod.EaseOut
            )
        );

        yield return new WaitForSeconds(time1);

        origin = target;
        target = origin;
        target.y += Random.Range(downRandomY.x, downRandomY.y);
        target.x += Random.Range(downRandomX.x, downRandomX.y);

        float time2 = Random.Range(downRandomTime.x, downRandomTime.y);
        StartCoroutine(
            moveLocalFunc.Method.Name,
            TransformData<Vector3>.Init(
                origin,
                target,
                time2
            )
        );

        // The fade starts 0.5 s before the drift finishes, so both end together.
        yield return new WaitForSeconds(time2 - 0.5f);

        System.Func<IEnumerator> func2 = ColorCoroutine;
        StopCoroutine(func2.Method.Name);
        StartCoroutine(alphaFunc.Method.Name, TransformData<float>.Init(1.0f, 0.0f, 0.5f));
        yield return new WaitForSeconds(0.5f);
        // Also ends the endless spin loop; the piece stays where it is, transparent but still
        // active.
        StopAllCoroutines();
    }

    /// <summary>
    /// Starts a spin lasting 0.3 to 0.5 s, waits that long, then starts the next one.
    /// </summary>
    IEnumerator RotateCoroutine()
    {
        while (true)
        {
            float time = Random.Range(0.3f, 0.5f);
            StartCoroutine(RotateCoroutine(time));
            yield return new WaitForSeconds(time);
        }
    }

    IEnumerator RotateCoroutine(float time)
    {
        float accumTime = 0.0f;

        // The spin rate is 360 to 1080 degrees per second around a random axis, applied per frame
        // through Time.deltaTime.
        float angle = Random.Range(360.0f, 360.0f * 3);

        float x = Random.Range(-1.0f, 1.0f);
        float y = Random.Range(-1.0f, 1.0f);
        float z = Random.Range(-1.0f, 1.0f);

        Vector3 axis = new Vector3(x, y, z);
        
        while (accumTime < time)
        {
            accumTime += Time.deltaTime;

            transform.Rotate(axis, angle * Time.deltaTime);

            yield return null;
        }
    }
}
