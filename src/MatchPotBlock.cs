/*
 * Implements a fixed obstacle block that counts hits toward a target read from its option
 * dictionary, shows the fill on two progress bars, and shows an icon of the block type it creates.
 * Setting Option parses matchCount, blockCreateCount and a weighted list of block types into the
 * ticket machine, then picks the icon and tint. Each hit raises currentCount and calls
 * DrawProgress, which recomputes progress and tweens the bars. Once progress reaches 1, three
 * looping animations run until ResetProgress brings it back below 1, and each then restores its
 * transform.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JsonMapper = RenlavioJSON.Json;

public class MatchPotBlock : Block
{
    /// <summary>
    /// Half-transparent magenta tint for the progress bar when the single created block has its own
    /// sprite name but no color.
    /// </summary>
    public static Color ALPHA_MAGENTA_COLOR = new Color(1f, 0f, 1f, 0.5f);

    /// <summary>
    /// Hits needed to fill the pot, from the option key matchCount; progress is currentCount
    /// divided by this.
    /// </summary>
    public int maxCount;
    public int currentCount;
    public float progress;
    public float drawProgress;
    /// <summary>
    /// Read from the option key blockCreateCount; this class only stores it.
    /// </summary>
    public int blockCreateCount;

    public UISprite frontBottleSprite;
    public UISprite blockSprite;
    public UISprite progressSprite;
    public UIProgressBar progressBar;
    public UISprite progressBackSprite;
    public UIProgressBar progressBackBar;

    /// <summary>
    /// Weighted block types from the option; each entry's ratio becomes its ticket count in
    /// ticketMachine.
    /// </summary>
    public List<TicketRatioData<string>> createBlockList;
    public TicketMachine<RawBlockData> ticketMachine = new TicketMachine<RawBlockData>();

    /// <summary>
    /// Always reports -1 whatever was assigned; the setter still forwards the value to the base
    /// property.
    /// </summary>
    public override int Color
    {
        get { return -1; }
        set { base.Color = value; }
    }

    /// <summary>
    /// Always reports 1; assignments reach the base but never change what is read here.
    /// </summary>
    public override int HP
    {
        get { return 1; }
        set { base.HP = value; }
    }

    public override int Depth
    {
        get
        {
            return depth;
        }
        // Spaces sprite depths 10 apart so the child sprites fit in between: back bar +1, icon +2,
        // progress bar +3, front bottle +4. For example, depth 3 gives 30 to 34. With a null
        // sprite nothing changes, not even the stored depth.
        set
        {
            if (sprite != null)
            {
                sprite.depth = value * 10;
                depth = value;

                progressBackSprite.depth = sprite.depth + 1;
                blockSprite.depth = sprite.depth + 2;
                progressSprite.depth = sprite.depth + 3;
                frontBottleSprite.depth = sprite.depth + 4;
            }
        }
    }

    public override bool IsFixed
    {
        get { return true; }
    }

    public override bool IsObstacle
    {
        get { return true; }
    }

    public override bool IsSplashDamaged
    {
        get
        {
            return true;
        }
    }

    public override object Option
    {
        get
        {
            return option;
        }
        set
        {
            option = value;

            // Expects a dictionary with matchCount, blockCreateCount and createBlockList keys; the
            // counter and progress restart at zero on every assignment.
            var m_OptionDic = option as Dictionary<string, object>;

            currentCount = 0;
            progress = 0f;
            maxCount = Convert.ToInt32(m_OptionDic["matchCount"]);
            blockCreateCount = Convert.ToInt32(m_OptionDic["blockCreateCount"]);
            createBlockList = JsonMapper.Deserialize<List<TicketRatioData<string>>>(m_OptionDic["createBlockList"]);

            // Resolves each type name through BlockSet and registers it with its ratio as the
            // ticket weight.
            for (int i = 0; i < createBlockList.Count; i++)
            {
                var blockType = createBlockList[i].item;
                var tickCount = createBlockList[i].ratio;
                var blockData = BlockSet.Get(blockType);
                ticketMachine.AddItem(tickCount, blockData);
            }

            // With one entry the icon shows that block. A colored block gets its color sprite and
            // a half-alpha tint of that color; a block with its own sprite name gets that sprite
            // and the magenta tint; any other gets the default sprite and white. With several
            // entries the icon is blank.
            if (createBlockList.Count == 1)
            {
                var blockData = ticketMachine.GetItem();
                if (blockData.Color > -1)
                {
                    blockSprite.spriteName = BlockManager.GetBlockDefaultSpriteNameWithColor(blockData.Block, blockData.Color);
                    var color = NormalBlock.GetColor(blockData.Color);
                    color.a = 0.5f;
                    progressSprite.color = color;
                }
                else if (!string.IsNullOrEmpty(blockData.spriteName))
                {
                    blockSprite.spriteName = blockData.spriteName;
                    progressSprite.color = MatchPotBlock.ALPHA_MAGENTA_COLOR;
                }
                else
                {
                    blockSprite.spriteName = BlockManager.GetBlockDefaultSpriteName(blockData.Block);
                    progressSprite.color = UnityEngine.Color.white;
                }
            }
            else
            {
                blockSprite.spriteName = string.Empty;
                progressSprite.color = UnityEngine.Color.white;
            }

            // The back bar always takes the front bar's tint.
            progressBackSprite.color = progressSprite.color;
            DrawProgress();
        }
    }

    /// <summary>
    /// Counts the hit after the base handling and redraws; the count is not capped, so progress can
    /// go above 1.
    /// </summary>
    public override void HitBlock()
    {
        base.HitBlock();
       
        currentCount++;
        DrawProgress();
    }

    /// <summary>
    /// Bringing progress back to 0 also ends the three full-state animation loops, which then
    /// restore their transforms.
    /// </summary>
    public void ResetProgress()
    {
        currentCount = 0;

        DrawProgress();
    }

    public void PlayThrowAnimation()
    {
        TransformData<float> transformData = TransformData<float>.Init(
            1f, 0.5f, 0.3f, blockContainer.gameObject, TransformMethod.Bounce);
        // Starts the scale coroutine on the block container, using the bounce transform method.
        StartCoroutine(scaleFunc.Method.Name, transformData);
    }

    public void DrawProgress()
    {
        // Example: with matchCount 4, three hits give 0.75; the fourth gives 1 and starts the
        // full-state animations.
        progress = (float)currentCount / maxCount;

        StartCoroutine((new System.Func<IEnumerator>(ProgressCoroutine)).Method.Name);

        if (progress >= 1f)
        {
            StartCoroutine((new System.Func<IEnumerator>(BlockFullAnimation)).Method.Name);
            StartCoroutine((new System.Func<IEnumerator>(BlockBrrrrAnimation)).Method.Name);
            StartCoroutine((new System.Func<IEnumerator>(BlockBottleBrrrrAnimation)).Method.Name);
        }
    }

    public void PlayShakeAnimation()
    {
        StartCoroutine((new System.Func<IEnumerator>(BlockShakeAnimation)).Method.Name);
    }

    IEnumerator ProgressCoroutine()
    {
        // Tweens both bars from their current value to progress over 0.3 seconds; going from 0.25
        // to 0.5, after 0.15 seconds the bars show 0.375.
        var maxTime = 0.3f;
        var accumTime = 0f;
        var srcValue = progressBar.value;
        var dstValue = progress;

        while (accumTime < maxTime)
        {
            accumTime += Time.deltaTime;

            progressBar.value = Mathf.Lerp(srcValue, dstValue, accumTime / maxTime);
            progressBackBar.value = progressBar.value;

            yield return null;
        }

        // Ends on the latest progress, which may have changed while this tween ran.
        progressBar.value = progress;
        progressBackBar.value = progressBar.value;
    }

    /// <summary>
    /// While the pot is full, starts rotate calls with -30 and 30 in turn every 0.07 seconds, then
    /// resets the icon's rotation.
    /// </summary>
    IEnumerator BlockFullAnimation()
    {
        var time = 0.07f;

        blockSprite.transform.localRotation = Quaternion.identity;

        while (progress >= 1f)
        {
            StartCoroutine(localRotateFunc.Method.Name, 
                TransformData<float>.Init(-30f, 30f , time, blockSprite.gameObject));
            yield return new WaitForSeconds(time);

            StartCoroutine(localRotateFunc.Method.Name, 
                TransformData<float>.Init(30f, -30f , time, blockSprite.gameObject));
            yield return new WaitForSeconds(time);
        }

        yield return null;

        blockSprite.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// While full, shrinks the icon to 0.8 and moves it sideways between -4 and 4 every 0.1
    /// seconds; afterwards it restores scale 1 and the resting position (0.9, -3.7, 0).
    /// </summary>
    IEnumerator BlockBrrrrAnimation()
    {
        var time = 0.1f;
        var originPosition = new Vector3(0.9f, -3.7f, 0f);

        blockSprite.transform.localScale = Vector3.one * 0.8f;

        while (progress >= 1f)
        {
            StartCoroutine(moveLocalFunc.Method.Name,
                TransformData<Vector3>.Init(new Vector3(-4f, 0f, 0f), new Vector3(4f, 0f, 0f), time, blockSprite.gameObject));
            yield return new WaitForSeconds(time);

            StartCoroutine(moveLocalFunc.Method.Name,
                TransformData<Vector3>.Init(new Vector3(4f, 0f, 0f), new Vector3(-4f, 0f, 0f), time, blockSprite.gameObject));
            yield return new WaitForSeconds(time);
        }

        yield return null;

        blockSprite.transform.localScale = Vector3.one;
        blockSprite.transform.localPosition = originPosition;
    }

    /// <summary>
    /// Moves the whole pot between -1 and 1 every 0.05 seconds while full, then returns it to the
    /// local origin.
    /// </summary>
    IEnumerator BlockBottleBrrrrAnimation()
    {
        var time = 0.05f;

        while (progress >= 1f)
        {
            StartCoroutine(moveLocalFunc.Method.Name,
                TransformData<Vector3>.Init(new Vector3(-1f, 0f, 0f), new Vector3(1f, 0f, 0f), time, gameObject));
            yield return new WaitForSeconds(time);

            StartCoroutine(moveLocalFunc.Method.Name,
                TransformData<Vector3>.Init(new Vector3(1f, 0f, 0f), new Vector3(-1f, 0f, 0f), time, gameObject));
            yield return new WaitForSeconds(time);
        }

        yield return null;

        gameObject.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// A one-off shake that does not depend on progress and ends at the local origin.
    /// </summary>
    IEnumerator BlockShakeAnimation()
    {
        var time = 0.05f;

        // Shake 4 times
        StartCoroutine(moveLocalFunc.Method.Name,
            TransformData<Vector3>.Init(new Vector3(-2f, 0f, 0f), new Vector3(2f, 0f, 0f), time, gameObject));
        yield return new WaitForSeconds(time);

        StartCoroutine(moveLocalFunc.Method.Name,
            TransformData<Vector3>.Init(new Vector3(2f, 0f, 0f), new Vector3(-2f, 0f, 0f), time, gameObject));
        yield return new WaitForSeconds(time);

        StartCoroutine(moveLocalFunc.Method.Name,
            TransformData<Vector3>.Init(new Vector3(-2f, 0f, 0f), new Vector3(2f, 0f, 0f), time, gameObject));
        yield return new WaitForSeconds(time);

        StartCoroutine(moveLocalFunc.Method.Name,
            TransformData<Vector3>.Init(new Vector3(2f, 0f, 0f), new Vector3(-2f, 0f, 0f), time, gameObject));
        yield return new WaitForSeconds(time);

        yield return null;

        gameObject.transform.localPosition = Vector3.zero;
    }
}
