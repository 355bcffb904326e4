/*
 * Counts checked items and switches the label between "buy_item" and "Close", and the sprite
 * between "use" and "back", whenever the count crosses zero.
 */
using UnityEngine;


public class ItemBuyButton : MonoBehaviour {

    int checkedCount = 0;

    public UISprite sprite;
    public UILabel statusLabel;

    /// <summary>
    /// The display changes only on the 0 to 1 and 1 to 0 transitions; other counts return without
    /// touching the label or sprite.
    /// </summary>
    public int addCheckCount() {
        checkedCount++;
        if (checkedCount == 1) {
            setIsChecked(true);
        }
        return checkedCount;
    }

    public int reduceCheckCount() {
        checkedCount--;
        if (checkedCount == 0) {
            setIsChecked(false);
        }
        return checkedCount;
    }

    void setIsChecked(bool _value) {
        CGLog.Normal("CHECKED : " + checkedCount);

        if (statusLabel != null) {
            if (checkedCount > 0) {
                statusLabel.text = Localization.Get("buy_item");
            }
            else {
                statusLabel.text = "Close";
            }
        }

        if (sprite == null) {
            return;
        }

        string sp = checkedCount > 0 ? "use" : "back";

        sprite.spriteName = sp;

    }

	void OnClick ()
	{
		
	}
}
