/*
 * Binds an item cell's child labels to the price of itemType and a check marker, locating the
 * labels at Start by their placeholder texts "price" and "count".
 */
using UnityEngine;

public class ItemCellManager : MonoBehaviour {

    public EItemUID itemType;
    private UISprite sprite;
    private UILabel labelPrice;
    private UILabel labelCount;

    void Start() {
        sprite = GetComponentInChildren<UISprite>();

        // Labels are matched by their design-time text, so this must run before anything rewrites
        // them; including inactive children lets hidden labels be found.
        UILabel[] labels = GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < labels.Length; i++) {
            UILabel label = labels[i];
            if (label.text == "price") {
                labelPrice = label;                
            }
            if (label.text == "count") {
                labelCount = label;
            }
        }

        ItemMetaData itemData = Singleton<GameDataManager>.Instance.GetItemData(itemType);
        sprite.spriteName = string.Empty;
        labelPrice.text = itemData.Price.ToString();
        labelCount.text = string.Empty;
    }

    /// <summary>
    /// Shows "CHECK" in the count label while the cell is checked and clears it otherwise.
    /// </summary>
    public void itemClicked(bool _isChecked) {
        if (_isChecked) {
            labelCount.text = "CHECK";
        }
        else {
            labelCount.text = string.Empty;
        }
    }
}
