/*
 * Builds the chapter list of the mini map. Map data is folded into one MiniMapItem per zero-based
 * chapter, holding star totals and stage bounds. A cell is then made for each ticket whose index
 * matches a chapter, and it is unlocked depending on the preceding ticket. After the grid is laid
 * out, the view is scrolled toward the current chapter.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class MiniMapPopup : PopupDrawMove {
	
	public UIScrollView scrollview;
	public UIGrid grid;
	
	public GameObject miniMapItemSample;
		
	protected override void InitPopup() {
		
		base.InitPopup();
		
		// InitItem is looked up by name and runs after 0.1 seconds.
		Invoke("InitItem", 0.1f);
		
	}
	
	
	void OnDestroy() {		
		
	}
	
	public void okButtonClicked() {
		
		MoveOut(true);
		
	}
	
	public void closeButtonClicked() {
		
		MoveOut(true);
	}
				
	private void InitItem() {
		
		if(grid == null) {
			CGLog.Warning("grid object is not assign.");
			return;
		}
		
		List<MapData> mapDataList = Singleton<GameDataManager>.Instance.GetAllMapDataList();
		
		if(mapDataList == null) {
			return;
		}
		
		Dictionary<int, MiniMapItem> miniMapItemList = new Dictionary<int, MiniMapItem>();
		
		UserDataManager userDataMgr = UserDataManager.Instance;
		
		for(int i=0; i<mapDataList.Count; i++) {
				
			MapData mapData = mapDataList[i];
			
			int chapter = mapData.Chapter - 1;
			int starCount = userDataMgr.StageStarCount(mapData.Index);
			
			
			MiniMapItem miniMapItem = null;
			
			if(!miniMapItemList.ContainsKey(chapter)) {
				
				miniMapItem = new MiniMapItem(chapter, string.Empty, 0, 0, false, -1, -1);
				miniMapItemList.Add(chapter, miniMapItem);
				
			} else {				
				miniMapItem = miniMapItemList[chapter];
				
			}
			
			// MaxReachedStageNumber is one-based, and the clamp keeps stage 0 counted, so a value
			// of 1 or of 0 both count only stage index 0.
			int maxReachedStageNumber = UserDataManager.Instance.MaxReachedStageNumber - 1;
			
			if(maxReachedStageNumber < 0) {
				maxReachedStageNumber = 0;
			}
			if(mapData.Index <= maxReachedStageNumber) {
				miniMapItem.current_star_count += starCount;
				miniMapItem.unlock = true;
			}
			
			// Each stage can give three stars, so a chapter of 15 stages totals 45.
			miniMapItem.total_star_count += 3;
			
			if(miniMapItem.min_stage == -1 || mapData.Index < miniMapItem.min_stage) {
				miniMapItem.min_stage = mapData.Index;
			}
			
			if(miniMapItem.max_stage == -1 || mapData.Index > miniMapItem.max_stage) {
				miniMapItem.max_stage = mapData.Index;
			}
		}
		
		List<TicketData> ticketList = Singleton<TicketManager>.Instance.GetAllTicketDatas();
		
		if(ticketList == null) {
			return;
		}
		
		// The comparer orders by descending Index, so cells are added from the highest ticket
		// down.
		ticketList.Sort(new Sort_TicketData_Index());
		
		for(int i=0; i<ticketList.Count; i++) {
			
			TicketData ticket = ticketList[i];
			
			// Tickets without map data for that chapter get no cell.
			if(!miniMapItemList.ContainsKey(ticket.Index)) {
				continue;
			}
						
			MiniMapItem miniMapItem = miniMapItemList[ticket.Index];
			
			GameObject obj = Instantiate(miniMapItemSample, new Vector3(0, 0, 1), Quaternion.identity) as GameObject;
			
			obj.transform.parent = grid.transform;
			obj.transform.position = new Vector3(0, 0, 0);
			obj.transform.localScale = new Vector3(1, 1, 1);
			
			MiniMapItemCell cell = obj.GetComponent<MiniMapItemCell>();
			
			// The cell's lock state comes from tickets, not from the unlock flag gathered above:
			// ticket 0 is always open, and any other ticket needs its preceding ticket to exist
			// and be unlocked.
			bool unlock = false;
			
			if(ticket.Index == 0) {
				unlock = true;
			} else {
				TicketData precedingTicketData = Singleton<TicketManager>.Instance.GetTicketDataWithTicketIndex(ticket.Index - 1);
				if(precedingTicketData != null) {
					if(Singleton<TicketManager>.Instance.IsTicketUnlocked(precedingTicketData)) {
						unlock = true;
					}
				}
			}
			
			
						
			cell.popup = this.gameObject;
			cell.grid = grid;
			
			cell.initItem(miniMapItem.chapter, string.Empty, miniMapItem.current_star_count, miniMapItem.total_star_count, unlock, miniMapItem.min_stage, miniMapItem.max_stage);
			
		}
		
		grid.Reposition();
		
		// CurrentChapterNumber is one-based, so it is lowered to the zero-based chapter index.
		SetScrollContent(UserDataManager.Instance.CurrentChapterNumber - 1);
	}
	
	void SetScrollContent(int chapter_index) {
		
		float cellHeight = grid.cellHeight;
		UIPanel panel = scrollview.GetComponent<UIPanel>();
		
		float view_size = panel.GetViewSize().y;
		float content_size = scrollview.bounds.size.y;
		float max_move = content_size - view_size;
		// max_move is the full scroll range, and each chapter step takes one cell height off it.
		// With content 1000, view 400, cell height 100 and chapter 2, the move is 600 minus 200,
		// which is 400; results below zero are clamped.
		float yPoint = max_move - (chapter_index * cellHeight);
		if(yPoint < 0) {
			yPoint = 0;
		}
		
		scrollview.MoveRelative(new Vector3(0, yPoint, 0));
		scrollview.UpdatePosition();
		
	}
}

public class Sort_TicketData_Index : IComparer<TicketData> {    
	/// <summary>
	/// Returns -1 when x has the larger Index, which gives descending order; equal indexes compare
	/// as 0.
	/// </summary>
	public int Compare(TicketData x, TicketData y)    
	{        
		if(x.Index > y.Index)            
			return -1;        
		else if(x.Index < y.Index)            
			return 1;        
		else            
			return 0;    
	}
}
