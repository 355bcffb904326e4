/*
 * Drives the in-game background: it sets the texture on Awake and dims the scene while the item
 * block-select UI is shown, which two NotificationCenter messages switch on and off.
 */
using UnityEngine;

public class GameBackgroundManager : MonoBehaviour
{
	public UISprite dimmedSprite;
	public UITexture bgTexture;
	public Texture[] textureList;

	void Awake()
	{
		NotificationCenter notiCenter = SceneSingleton<NotificationCenter>.Instance;
		
		notiCenter.AddObserver(
			new NotificationCenter.Observer(this.On_Block_Select_UI_Enabled),
			Message.Item_Use_Block_Select_UI_Enabled
			);
		
		notiCenter.AddObserver(
			new NotificationCenter.Observer(this.On_Block_Select_UI_Disabled),
			Message.Item_Use_Block_Select_UI_Disabled
			);

		RawMapData rawMapData = null;

		// Stage numbers start at 1 while GetMapData takes a 0-based index, so stage 3 reads map 2;
		// with no stage played, the debug map from GameManager is loaded.
		if (UserDataManager.Instance.LastPlayedStageNumber > 0) {
			MapData mapData = Singleton<GameDataManager>.Instance.GetMapData( UserDataManager.Instance.LastPlayedStageNumber-1 );
			rawMapData = SceneSingleton<DataLoader>.Instance.LoadRawMapData(mapData.RawMapDataFileName);
		}
		else {
			rawMapData = SceneSingleton<DataLoader>.Instance.LoadRawMapData(SceneSingleton<GameManager>.Instance.debugMapName);
		}
		// The first texture is used whatever map was loaded.
		bgTexture.mainTexture = textureList[0];
	}
	
	// ------------------------------------------------------------------
	// observer callback
	// ------------------------------------------------------------------
	
	private void On_Block_Select_UI_Enabled(Notification notification)
	{
		// An alpha of 0.7 dims the scene, and the Disabled handler returns it to 0, which is fully
		// transparent.
		this.dimmedSprite.alpha = 0.7f;
	}
	
	private void On_Block_Select_UI_Disabled(Notification notification)
	{
		this.dimmedSprite.alpha = 0.0f;
	}
	
}
