/*
 * Shows the mini-map button only once the player's furthest stage reaches
 * Config.MINIMAP_ENABLE_STAGE, checked once in Awake; a click opens the mini-map popup when the
 * manager and its prefab exist.
 */
using UnityEngine;

public class MiniMapButton : MonoBehaviour {
	
	public GameObject buttonObject;
	
	void Awake(){
		if( UserDataManager.Instance.MaxReachedStageNumber >= Config.MINIMAP_ENABLE_STAGE ){
			buttonObject.SetActive(true);
		}else{
			buttonObject.SetActive(false);
		}
	}
	
	void OnDestroy(){
	}
	
	void OnClick(){
		if( SceneSingleton<MapScenePopupUIManager>.Instance != null &&
			SceneSingleton<MapScenePopupUIManager>.Instance.miniMapPopuplPrefab != null )
		{
			NGUITools.AddChild( UIPanelFinder.Panel.gameObject,
				SceneSingleton<MapScenePopupUIManager>.Instance.miniMapPopuplPrefab.gameObject );
		}
	}
}
