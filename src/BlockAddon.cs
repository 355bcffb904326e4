/*
 * A label-and-sprite badge attached to a block. Assigning Block moves it under the block's parent
 * and layers it above the block's sprite. It listens for Block_Damaged from every block. When its
 * own block reaches HP 0 or below, it sends BlockAddon_Activated with its stored count and world
 * position, then hands itself to GameObjectPool.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockAddon : MonoBehaviour {
	public Block block;
	private int increaseMoveTurnCount;
    private UISprite blockSprite;

    public UILabel label;
    public UISprite sprite;
    public UIWidget[] widgets;

    /// <summary>
    /// Write-only; the value is shown on the label and stored for PostNotification to report.
    /// </summary>
    public int InCreaseMoveTurnCount {
		set {
			this.label.text = string.Format("{0}", value);
			this.increaseMoveTurnCount = value;
		}
	}

	public Block Block {
		set {
			block = value;
            // The block must have a UISprite on itself or a child; the addon sits at local origin
            // with the sprite one depth and the label two depths above that sprite.
            blockSprite = block.GetComponentInChildren<UISprite>();

            base.transform.parent = block.transform.parent;
			base.transform.localScale = Vector3.one;
			base.transform.localPosition = Vector3.zero;

            label.depth = blockSprite.depth + 2;
            sprite.depth = blockSprite.depth + 1;

            for (int i = 0; i < widgets.Length; ++i) {
                widgets[i].enabled = false;
                widgets[i].enabled = true;
            }
        }
	}

    private void Awake() {
        widgets = GetComponentsInChildren<UIWidget>();

        SceneSingleton<NotificationCenter>.Instance.AddObserver(On_Block_Damaged, Message.Block_Damaged);
    }

    private void OnDisable() {
        block = null;
        blockSprite = null;
    }


    protected void PostNotification() {
        Debug.Log("BlockAddon.PostNotification()");

        var userInfo = new Dictionary<string, object>();
            
        userInfo.Add("increaseMoveTurnCount", increaseMoveTurnCount);
        userInfo.Add("position", transform.position);
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.BlockAddon_Activated, userInfo);
    }

    private void On_Block_Damaged(Notification notification) {
        var damagedBlock = (Block)notification.userInfo["block"];

        // Each addon hears every Block_Damaged, so it compares references and acts only for its
        // own block.
        if (block == damagedBlock && block.HP <= 0) {
            this.PostNotification();

            GameObjectPool.Destroy(gameObject);
        }
    }
}
