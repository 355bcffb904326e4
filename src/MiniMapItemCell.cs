/*
 * One chapter row of the mini map popup: initItem shows the star counts, the stage range and a
 * locked or unlocked look. OnClick moves an unlocked chapter to the map scene and closes the
 * owning popup.
 */
using UnityEngine;

public class MiniMapItemCell : MonoBehaviour {
	
	public GameObject popup;	
	public UIGrid grid;
	
	public GameObject episodeScoreObject;
	public GameObject lockedObject;
	
	public UILabel labelCurrentStarCount;
	public UILabel labelTotalStarCount;
		
	public UISprite spriteEpisodeNumberBg;
	public UILabel labelStageRange;
	public UIButton buttonChapter;
	
	public UISprite spriteLock;
		
	int chapter_index;
	
	int stage_min;
	
	bool unlock = true;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// _chapter and the stage numbers are zero-based; only the label adds one.
	/// </summary>
	public void initItem(int _chapter, string _episode_name, int _cur_star_count, int _total_star_count, 
	                     bool _unlock, int stageMin, int stageMax) {
		
		chapter_index = _chapter;
		unlock = _unlock;
		stage_min = stageMin;
		
		labelCurrentStarCount.text = _cur_star_count.ToString();
		labelTotalStarCount.text = _total_star_count.ToString();		

		if(_unlock == false) {
			
			buttonChapter.enabled = false;
			
			spriteEpisodeNumberBg.spriteName = "btn_minimap_lock";
			spriteLock.gameObject.SetActive(true);
			
			episodeScoreObject.SetActive(true);
			labelStageRange.gameObject.SetActive(false);
			lockedObject.SetActive(true);
			
		} else {
			
			buttonChapter.enabled = true;
			
			// The background sprite is chosen per chapter, so chapter 2 uses btn_minimap_2.
			spriteEpisodeNumberBg.spriteName = "btn_minimap_" + _chapter;
			spriteLock.gameObject.SetActive(false);
			
			episodeScoreObject.SetActive(true);
			labelStageRange.gameObject.SetActive(true);
			lockedObject.SetActive(false);			
		}
		
		// The localized stage text has its ## replaced by the first stage number; with stageMin 0
		// and stageMax 14 the range ends in " - 15".
		labelStageRange.text = Localization.Get("stage").Replace("##", (stageMin + 1).ToString()) + " - " + (stageMax + 1).ToString();
		
	}
	
	public void OnClick() {
		
		if(!unlock) {
			return;
		}
		
		Debug.Log("====> Move to Chapter ::::: " + chapter_index);
		
		SoundManager.PlayMapSceneSound(EMapSceneSound.PopupAppear);
		
		// The stored chapter number is one-based, the inverse of the minus one applied in
		// MiniMapPopup.
		UserDataManager.Instance.CurrentChapterNumber = chapter_index + 1;
		
		GameStatusManager.Instance.GameClearedStatus = EGameClearedStatus.NotCleared;
				
		SceneTransformManager.MoveScene("Mobile_Map");
		
		if(popup != null) {
			MiniMapPopup miniMapPopup = popup.GetComponent<MiniMapPopup>();
			if(miniMapPopup != null) {
				miniMapPopup.closeButtonClicked();
			}			
		}
	}
}
