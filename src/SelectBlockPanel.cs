/*
 * Runs the in-game mode where the player picks a tile to use an item on. ActivateItem stores the
 * item, sets the game manager's item-use state to block selection, starts a per-frame coroutine
 * and notifies the UI; CancelItem resets all of that. While the state stays in block selection,
 * the coroutine moves the cursor to the tile under the input. On a touch begin over a tile the
 * item may act on, it records that tile and posts a tile-selected notification.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Ingame안에서 블럭을 선택하기 위한 모드로 변환되었을 때 사용되는 Panel.
public class SelectBlockPanel : SceneSingleton<SelectBlockPanel>
{
	public UISprite cursorSprite;							//선택한 블럭을 표시해주는 Sprite.
	private InputController inputController;				//Input을 처리해주는 클래스.
	public Tile selectedTile;								//블럭 선택시에 선택된 타일.
	private Tile touchBeginTile;							//팝업창을 띄우기 위해 터치 시 선택된 타일.
	private Tile touchEndTile;								//창을 꺼주기 위해 터치를 마친 장소에 위치한 타일.
	private EItemUID activeItemUid = EItemUID.Invalid;		//활성화된 아이템 uid.
	private ItemMetaData itemMetaData;						// 해당 Item의 MetaData
	
	private void Awake()
	{
        inputController = SceneSingleton<InputController>.Instance;
	}

	//Item이 활성화되었는지 여부 리턴.
	public bool IsExistActivatedItem()
	{
		// EItemUID.Invalid marks that no item is active, and CancelItem sets it back to that
		// value.
		if(activeItemUid != EItemUID.Invalid)
		{
			return true;
		}
		return false;
	}

	//활성화된 Item 리턴.
	public EItemUID GetActivatedItem()
	{
		return activeItemUid;
	}

	//Item 활성화.
	public void ActivateItem(EItemUID itemUid)
	{
		activeItemUid = itemUid;

        SceneSingleton<GameManager>.Instance.itemUseState = GameManager.GameItemUseState.ItemBlockSelect;
		// The state must be set first, because the coroutine runs up to its first yield right away
		// and leaves its loop unless the state is block selection.
		StartDragCoroutine();

		//Icon 변경.
		itemMetaData = Singleton<GameDataManager>.Instance.GetItemData(itemUid);
		cursorSprite.spriteName = itemMetaData.IconSpriteName;
		cursorSprite.gameObject.SetActive(false);

		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		userInfo.Add("itemType", itemUid);
		userInfo.Add("itemMetaData", itemMetaData);

		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Item_Use_Block_Select_UI_Enabled, userInfo);
	}

	//Item Cancel 처리.
	public void CancelItem()
	{
		activeItemUid = EItemUID.Invalid;
        itemMetaData = null;

        SceneSingleton<GameManager>.Instance.itemUseState = GameManager.GameItemUseState.Idle;
		StopDragCoroutine();
		cursorSprite.gameObject.SetActive(false);

		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Item_Use_Block_Select_UI_Disabled);
	}

	private void StartDragCoroutine()
	{
		Debug.Log("StartDragCoroutine");
		System.Func<IEnumerator> func = this.DragCoroutine;
		// Stopping by name first keeps a single coroutine running if ActivateItem is called again
		// while one is active.
		StopCoroutine(func.Method.Name);
		StartCoroutine(func.Method.Name);
	}

	private void StopDragCoroutine()
	{
		Debug.Log("StopDragCoroutine");
		System.Func<IEnumerator> func = this.DragCoroutine;
		StopCoroutine(func.Method.Name);
	}

	private IEnumerator DragCoroutine()
	{
		Debug.Log("DragCoroutine");
		Tile currentTile = null;
		
		while(true)
		{
		    // The loop ends when any other code changes the item-use state, so the coroutine can
		    // also finish without StopDragCoroutine.
		    if(SceneSingleton<GameManager>.Instance.itemUseState != GameManager.GameItemUseState.ItemBlockSelect) break;
			GameObject currentGameObject = inputController.CurrentHitObject;
			if(currentGameObject != null)
			{
				Tile tile = currentGameObject.GetComponent<Tile>();
				if(tile != null)
				{
					if(currentTile != tile)
					{
						currentTile = tile;

						//커서 이동.
						cursorSprite.transform.localPosition = tile.gameObject.transform.localPosition;
					}
				}
			}

			//타일 선택 시.
			if(inputController.leftState == InputController.InputState.begin)
			{
				GameObject go = inputController.LeftHitObject;
				if(go != null)
				{
					Tile touchTile = go.GetComponent<Tile>();

                    // A touch over a non-tile or an empty tile just waits for the next frame.
                    if(touchTile==null)
                    {
                        yield return null;
                        continue;
                    }
                    if(touchTile.Block==null)
                    {
                        yield return null;
                        continue;
                    }

                    // Remove-one-color accepts only normal blocks. Remove-one-block accepts any
                    // block except bird, collect, rotary, match pot and spider blocks. Any other
                    // item accepts no tile.
                    if((activeItemUid == EItemUID.InGame_RemoveOneColor && touchTile.Block as NormalBlock!=null)
					|| (activeItemUid == EItemUID.InGame_RemoveOneBlock && touchTile.Block as BirdBlock==null 
						&& touchTile.Block as CollectBlock==null && touchTile.Block as RotaryBlock==null
						&& touchTile.Block as MatchPotBlock==null && touchTile.Block as SpiderBlock==null))
					{
							touchBeginTile = touchTile;
							selectedTile = touchTile;
							Dictionary<string, object> userInfo = new Dictionary<string, object>();
							userInfo.Add("touchTile", touchTile);
							userInfo.Add("itemType", activeItemUid);
							userInfo.Add("itemMetaData", itemMetaData);

							SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.SelectBlockPanel_Tile_Selected, userInfo);
					}
				}
			}
			yield return null;
		}
	}
}
