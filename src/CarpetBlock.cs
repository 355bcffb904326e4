/*
 * A carpet block that reports no colour, stays fixed, does not start falling on a match and is hit
 * together with the block underneath it; damage uses ExplosiveBlock's handling unchanged.
 */
using UnityEngine;


/// <summary>
/// じゅうたんブロッククラス
/// </summary>
public class CarpetBlock : ExplosiveBlock
{
    #region プロパティ
    /// <summary>ブロックの色</summary>
    public override int Color
    {
        // Returns -1 regardless of the stored colour.
        get
        {
            return -1;
        }

        set
        {
            color = value;
        }
    }

    /// <summary>
    /// 固定ブロックかどうか
    /// </summary>
    public override bool IsFixed
    {
        get { return true; }
    }

    /// <summary>
    /// ドットマッチ時に落下開始しないブロックかどうか
    /// </summary>
    public override bool IsNonKinematic
    {
        get { return true; }
    }

    /// <summary>
    /// 下にあるブロックとともに破壊されるかどうか
    /// </summary>
    public override bool IsHitWithUnderneathBlock
    {
        get { return true; }
    }
    #endregion
    
    #region パブリックメソッド
    /// <summary>
    /// ブロックにダメージを与える
    /// </summary>
    public override void HitBlock()
    {
        // Passes straight to ExplosiveBlock's handling.
        base.HitBlock();
    }
    #endregion
}
