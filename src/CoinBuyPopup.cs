/*
 * Fills a grid with one CoinButton per coin product from the game data as soon as the object
 * wakes. Each clone is put on the named layer and has its message receiver pointed back at this
 * popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinBuyPopup : MonoBehaviour 
{
	public UIGrid grid;
	public CoinButton buttonSample;

	private GameObject mMessageReceiver;
	public GameObject messageReceiver { set { mMessageReceiver = value; } }

	private List<string> skuList;

	private List<CoinButton> coinButtonList;

	public UISprite bg;
	public GameObject titleObject;
	public GameObject closeObject;
	public string layerName;

	void Awake()
	{
		LoadItem();
	}

	private void LoadItem()
	{
		
		// The list is created before the grid check, so it exists, though empty, even when the
		// grid is missing and no buttons are built.
		coinButtonList = new List<CoinButton>();
		// 코인 데이터 클래스 목록.
		List<ItemCoinData> datas = GameDataManager.Instance.TotalCoinDataList;
		
		// 각 코인 상품 정보 초기화
		if (grid == null)
		{
			CGLog.Warning("grid object is not assign.");
			return;
		}
		for (int i = 0; i < datas.Count; i++)
		{
			ItemCoinData data = datas[i];
			
			GameObject obj = Instantiate(buttonSample.gameObject, new Vector3(0.0f, 0.0f, 1.0f), Quaternion.identity) as GameObject;

			// SetLayer applies the layer to the clone and all of its children, so every part of
			// the button shares it.
			NGUITools.SetLayer(obj, LayerMask.NameToLayer(layerName));
			
			obj.transform.parent = grid.transform;
			obj.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
			obj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			
			CoinButton coinButton = obj.GetComponent<CoinButton>();
			coinButton.setCoinData(data);
			coinButton.messageReceiver = gameObject;
			
			coinButtonList.Add(coinButton);
		}

		grid.Reposition();
	}
}
