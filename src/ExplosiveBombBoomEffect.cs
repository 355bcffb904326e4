/*
 * Plays a pooled explosion effect for a block. When the object is enabled, it waits 0.2 seconds
 * and then picks line sprites from the block's type: horizontal, vertical, a cross of both, or two
 * diagonals. Each line grows and fades. When the awaited line ends, it posts an end notification
 * that carries this component, then returns its own object to the pool. Set must assign the block
 * before the wait ends, because the type check reads it then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplosiveBombBoomEffect : MonoBehaviour
{
    public GameObject blueLineEffectPrefab;
    public UISprite blockSprite;
    public Animator animator;
    public Block block;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        System.Func<IEnumerator> checkAnimationEnd = CheckAnimationEnd;
        // Stopping by name first cancels any run of this coroutine already started by name on this
        // component, so a new run never overlaps an old one.
        StopCoroutine(checkAnimationEnd.Method.Name);
        StartCoroutine(checkAnimationEnd.Method.Name);
    }

    public void Set(Block block)
    {
        this.block = block;
        blockSprite.spriteName = block.sprite.spriteName;
    }

    public UISprite CreateBlueLine(float rotation)
    {
        UISprite lineSprite = GameObjectPool.Instantiate<UISprite>(blueLineEffectPrefab);
        lineSprite.transform.parent = transform;
        lineSprite.transform.localPosition = Vector3.zero;
        lineSprite.transform.localScale = Vector3.one;
        lineSprite.transform.Rotate(Vector3.forward, rotation);
        return lineSprite;
    }

    private IEnumerator CheckAnimationEnd()
    {
        yield return new WaitForSeconds(0.2f);

        if (block is HorizontalCarpetBlock || block is HorizontalBombBlock)
        {
            UISprite sprite = CreateBlueLine(0);
            yield return StartCoroutine(LineEffectCoroutine(sprite));
        }
        else if (block is VerticalCarpetBlock || block is VerticalBombBlock)
        {
            UISprite sprite = CreateBlueLine(90);
            yield return StartCoroutine(LineEffectCoroutine(sprite));
        }
        else if (block is CrossCarpetBlock)
        {
            UISprite sprite0 = CreateBlueLine(0);
            // Both lines start in the same frame and advance by the same frame deltas, so waiting
            // on only the second covers both.
            StartCoroutine(LineEffectCoroutine(sprite0));

            UISprite sprite1 = CreateBlueLine(90);
            yield return StartCoroutine(LineEffectCoroutine(sprite1));
        }
        else if (block is DiagonalBombBlock)
        {
            UISprite sprite0 = CreateBlueLine(45);
            StartCoroutine(LineEffectCoroutine(sprite0));

            UISprite sprite1 = CreateBlueLine(-45);
            yield return StartCoroutine(LineEffectCoroutine(sprite1));
        }

        // Blocks of any other type skip the lines and reach this point right after the wait.
        Dictionary<string,object> userInfo = new Dictionary<string, object>();
        userInfo.Add("explosiveBombBoomEffect", this);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.ExplosiveBombBoomEffect_End, userInfo);

        GameObjectPool.Destroy(gameObject);
    }

    private IEnumerator LineEffectCoroutine(object obj)
    {
        UISprite sprite = (UISprite)obj;

        sprite.width = 0;
        sprite.alpha = 0;

        float alpha = 0;
        float width = 0;

        // Width grows at 1600 per second up to 1400, which takes about 0.875 s. Alpha rises to
        // about 1.5 while width is below 800. Past 1100, alpha falls by about 1.1.
        while (width < 1400)
        {
            width += Time.deltaTime * 1600;
            sprite.width = (int) width;

            if (width < 800)
            {
                alpha += Time.deltaTime * 3;
                sprite.alpha = alpha;
            }

            if (width > 1100)
            {
                alpha -= Time.deltaTime * 6;
                sprite.alpha = alpha;
            }

            yield return null;
        }

        // Whatever alpha is left, about 0.4, fades out at 10 per second.
        while (alpha > 0)
        {
            alpha -= Time.deltaTime * 10;
            sprite.alpha = alpha;
            yield return null;
        }

        GameObjectPool.Destroy(sprite.gameObject);
    }
}
