/*
 * Serializable gift record holding kind, index, display type and display value, each -1 when
 * unset; MessageData.Gift hides a gift whose display_item_type is still -1.
 */
using UnityEngine;

[System.Serializable]
public class Gift
{
	public int display_item_type = -1;
	public int display_item_vlaue = -1;
	public int item_kind = -1;
	public int item_index = -1;

	public Gift()
	{
	}

	public Gift(int _item_type, int _item_index, int _display_item_type, int _display_item_value)
	{
		this.item_kind = _item_type;
		this.item_index = _item_index;
		this.display_item_type = _display_item_type;
		this.display_item_vlaue = _display_item_value;
	}
}
