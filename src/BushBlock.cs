/*
 * A bush block that reports no colour, counts as an obstacle, takes splash damage, is matchable
 * and carries homing priority 98. Setting a block underneath it hides that block's sprite and
 * every one below; clearing it plays the previous block's show-underneath animation and turns
 * those sprites back on down the chain.
 */
using UnityEngine;

/// <summary>
/// 茂みブロック
/// </summary>
public class BushBlock : Block
{
    #region プロパティ
    /// <summary>ブロックの色</summary>
    public override int Color
    {
        // Always reports -1 whatever the setter stored.
        get
        {
            return -1;
        }

        set
        {
            color = value;
        }
    }

    /// <summary>下に敷いているブロック</summary>
    public override Block UnderneathBlock
    {
        get
        {
            return underneathBlock;
        }

        set
        {
            // The animation plays only on the block directly underneath; sprites are then
            // re-enabled by following UnderneathBlock links to the bottom of the stack.
            if(value == null)
            {
                var prevBlock = underneathBlock;
                if(prevBlock != null)
                {
                    prevBlock.blockContainer.PlayShowUnderneathBlockAnimation();
                }

                //スプライトの表示を戻す
                while(prevBlock != null)
                {
                    prevBlock.SpriteEnabled = true;
                    prevBlock = prevBlock.UnderneathBlock;
                }
            }
             else
            {
                //下にあるブロックのスプライトを非表示
                var block = value;
                // Hides value and each block below it, so a stack covered by the bush shows
                // nothing.
                while(block != null)
                {
                    block.SpriteEnabled = false;
                    block = block.UnderneathBlock;
                }
            }
            // The field changes only after the walk, so the null branch still reads the old block.
            underneathBlock = value;
        }
    }

    /// <summary>
    /// スプラッシュダメージの有効無効
    /// </summary>
    public override bool IsSplashDamaged
    {
        get {return true;}
    }

    /// <summary>
    /// 障害ブロックかどうか
    /// </summary>
    public override bool IsObstacle
    {
        get {return true;}
    }

    /// <summary>
    /// ドットマッチの対象ブロックかどうか
    /// </summary>
    public override bool IsMatchable
    {
        get {return true;}
    }

    /// <summary>
    /// ホーミング先として優先度
    /// </summary>
    public override int HomingScore
    {
        // Fixed priority used when choosing homing targets.
        get {return 98;}
    }
#endregion
}
