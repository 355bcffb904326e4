/*
 * Keeps this effect on top of a block each frame and, while its animator plays, makes the block
 * fully opaque near the end of the clip. It then clears the block so Update stops following it,
 * and returns itself to the pool.
 */
using System.Collections;
using UnityEngine;

public class BlockCreateEffect : CheckAnimationEffect
{
    public Block block;

    void Update()
    {
        if (block != null)
        {
            transform.position = block.transform.position;
        }
    }

    public void Set(Block block)
    {
        this.block = block;
    }

    IEnumerator CheckAnimationEnd()
    {
        float animationTime = 0f;

        while (true)
        {
            var info = animator.GetCurrentAnimatorStateInfo(0);

            animationTime += Time.deltaTime;
            // Elapsed time is divided by the current state's length: 0.95 s of a 1 s clip gives
            // 0.95, which sets the block opaque. This test runs before the state-name check.
            if (animationTime / info.length > 0.9f)
            {
                block.Alpha = 1f;
            }

            // The loop keeps waiting only while the current state is not the named one, and it
            // exits on the first frame that it is.
            if (!info.IsName(animationStateName))
            {
                yield return null;
                continue;
            }
            break;
        }

        block = null;
        GameObjectPool.Destroy(gameObject);
    }
}
