/*
 * Keeps an effect on a block's position each frame and sends the effect back to GameObjectPool
 * once that block's GameObject is inactive; Set chooses the block.
 */
using UnityEngine;

/// <summary>
/// じゅうたんエフェクト
/// </summary>
public class CarpetEffect : MonoBehaviour
{
    #region シリアライズセクション
	public GameObject body;
    #endregion

    #region プロパティ
    /// <summary>ブロック</summary>
    public Block targetBlock = null;
    #endregion

    #region フレームワークメソッド
    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    protected virtual void Update()
    {
        if(targetBlock != null)
        {
            // Position is copied before the active check, and clearing the target keeps the pool
            // return from repeating on later frames.
            transform.position = targetBlock.transform.position;
            if(targetBlock.gameObject.activeSelf == false)
            {
                targetBlock = null;
                GameObjectPool.Destroy(gameObject);
            }
        }
    }
    #endregion

    #region パブリックメソッド
    /// <summary>
    /// セット
    /// </summary>
    /// <param name="block">ブロック</param>
    public virtual void Set(Block block)
    {
        // With a null block Update does nothing.
        targetBlock = block;
    }
    #endregion
}
