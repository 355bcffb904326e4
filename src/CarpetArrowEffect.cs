/*
 * Shows the arrow objects matching a carpet block's direction: up and down for vertical, left and
 * right for horizontal, all four for cross.
 */
using UnityEngine;

/// <summary>
/// じゅうたん矢印エフェクトクラス
/// </summary>
public class CarpetArrowEffect : CarpetEffect
{
    #region シリアライズセクション
	public GameObject up;
	public GameObject down;
	public GameObject left;
	public GameObject right;
    #endregion

    #region パブリックメソッド
    /// <summary>
    /// セットする
    /// </summary>
    public override void Set(Block block)
    {
        // Type checks run in order and the first match wins; any other block only becomes the
        // target and leaves the arrows as they were.
        targetBlock = block;
        if(block is VerticalCarpetBlock)
        {
            left.SetActive(false);
            right.SetActive(false);
            up.SetActive(true);
            down.SetActive(true);
        }
        else if(block is HorizontalCarpetBlock)
        {
            left.SetActive(true);
            right.SetActive(true);
            up.SetActive(false);
            down.SetActive(false);
        }
        else if(block is CrossCarpetBlock)
        {
            left.SetActive(true);
            right.SetActive(true);
            up.SetActive(true);
            down.SetActive(true);
        }
    }
    #endregion
}
