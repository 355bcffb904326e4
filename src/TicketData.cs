using System;
using UnityEngine;

[Serializable]
public class TicketData
{
	[SerializeField]
	private int index; 			// 인덱스
	[SerializeField]
	private int map_id;			// 맵 번호
	[SerializeField]
	private int type;			// 해금 방법 - 열쇠 or 다이아
	[SerializeField]
	private int price;			// 해금 가격
	[SerializeField]
	private int discount;		// 할인가격
	[SerializeField]
	private string btn_icon;	// 하드맵 지급 버튼 아이콘
	
	// Member constructor
	//----------------------
	public TicketData()
	{
		
	}

	public int Index
	{
		get { return index; }
	}

	public int MapID
	{
		get { return map_id; }
	}

	/// <summary>
	/// Cast without range check; unknown numbers become unnamed enum values.
	/// </summary>
	public ETicketUnlockType UnlockType
	{
		get { return (ETicketUnlockType)type; }
	}

	public int Price
	{
		get { return price; }
	}

	public int Discount
	{
		get { return discount; }
	}

	public string IconSpriteName
	{
		get { return btn_icon; }
	}
}
