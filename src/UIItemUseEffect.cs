using UnityEngine;

/// <summary>
/// Banner naming the item just used; UIManager activates it and it hides itself after showTime.
/// </summary>
public class UIItemUseEffect : MonoBehaviour
{
	public UISprite itemSprite;
	public UILabel itemNameLabel;
	public float showTime = 1.5f;

	public void setItemData(ItemMetaData itemMetaData)
	{
		itemSprite.spriteName = itemMetaData.IconSpriteName;
		itemNameLabel.text = Localization.Get(itemMetaData.Name);

		CancelInvoke("Hide");
		Invoke("Hide", showTime);
	}

	void Hide()
	{
		gameObject.SetActive(false);
	}
}
