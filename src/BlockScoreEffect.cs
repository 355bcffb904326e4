/*
 * Pops up a score label that grows from zero and fades out, then returns itself to the pool. score
 * and color only write to the label.
 */
using System.Collections;
using UnityEngine;

public class BlockScoreEffect : MonoBehaviour
{
    public UILabel labelScore;

    public int score
    {
        set
        {
            labelScore.text = value.ToString();
        }
    }

    public Color color
    {
        set
        {
            labelScore.color = value;
        }
    }

    public virtual void Play()
    {
        System.Func<object, IEnumerator> appear = AppearCoroutine;
        // Stopping the running coroutine first means a second Play restarts the pop instead of
        // running two at once.
        StopCoroutine(appear.Method.Name);
        StartCoroutine(appear.Method.Name, 0f);
    }

    public virtual void Play(float delay)
    {
        System.Func<object, IEnumerator> appear = AppearCoroutine;
        StopCoroutine(appear.Method.Name);
        StartCoroutine(appear.Method.Name, delay);
    }

    private IEnumerator AppearCoroutine(object obj)
    {
        // The delay arrives boxed because a coroutine started by name takes a single object
        // argument.
        float delay = (float)obj;

        float target_scale = 1.3f;
        float scale = 0f;
        float scale_speed = 2f;
        float alpha = 1f;

        labelScore.transform.localScale = new Vector3(scale, scale, scale);
        labelScore.alpha = alpha;

        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        float alpha_speed = 1.1f;

        // Scale grows 2 per second and is capped at 1.3 after 0.65 s. Fading starts once scale
        // passes 0.8, after 0.4 s, at 1.1 per second, so the label is gone about 1.3 s after the
        // delay.
        while (alpha > 0f)
        {
            scale += Time.deltaTime * scale_speed;
            if (scale > target_scale)
            {
                scale = target_scale;
            }

            labelScore.transform.localScale = new Vector3(scale, scale, scale);

            if (scale > 0.8f)
            {
                alpha -= Time.deltaTime * alpha_speed;

                labelScore.alpha = alpha;
            }

            yield return null;
        }

        GameObjectPool.Destroy(gameObject);
    }
}
