/*
 * Holds the parent objects for the board layers and moves them together. Awake raises the root by
 * 1000 units. When the scene finishes initializing, the root tweens back down over one second and
 * GameLayerParents_Move_Finish is posted. When the buy-more-chance popup is cancelled or the stage
 * is cleared, the root slides 1000 units right. A static accessor finds the instance on demand,
 * and boards with 9 rows or columns are scaled to the screen's aspect ratio.
 */
using UnityEngine;

public class GameLayerParents : TransformBehaviour
{
// ---------------------------------------------------------------------------------------------
// 스태틱 변수
// ---------------------------------------------------------------------------------------------

	#region <== Static Member ==>

	public static GameLayerParents Instance
	{
		get
		{
			// __instance이 asset에 연결되어 있고, Pool매니저에 삭제 되었을 경우 
			// __instance은 null이 아닌데 GameObject가 없을 수 있다.
			// 이를 해결하기 위해 이와 같은 방식 사용..
			if (__instance == null)
			{
				// Returns null when no GameLayerParents is in the scene.
				__instance = FindObjectOfType(typeof(GameLayerParents)) as GameLayerParents;
			}
			return __instance;
		}
	}

	#endregion;

// ---------------------------------------------------------------------------------------------
// 퍼블릭 멤버
// ---------------------------------------------------------------------------------------------

	public GameObject backgroundTileParent;
	public GameObject tileParent;
	public GameObject blockParent;
	public GameObject effectParent;
	public GameObject aimingTileParent;
	public GameObject tutorialLayerParent;

//---------------------------------------------------------------------------------------------
// 프라이빗 멤버
//---------------------------------------------------------------------------------------------
	// 스태틱 멤버 변수.
	private static GameLayerParents __instance = null;

//---------------------------------------------------------------------------------------------
// 펑션
//---------------------------------------------------------------------------------------------

// MonoBehaviour method

	public void Awake()
	{
		base.Awake ();
		
		var noti = SceneSingleton<NotificationCenter>.Instance;
		noti.AddObserver(On_GameScene_Initialize_Finish, Message.GameScene_Initialize_Finish);
		// Both messages go to the same slide-out handler.
		noti.AddObserver(On_PopupAction_Closed_GameResultStatusPopup, Message.PopupAction_Cancel_BuyMoreChancePopup);
		noti.AddObserver(On_PopupAction_Closed_GameResultStatusPopup, Message.GameScenePopupManager_ClearStage);

		// Starts 1000 above its scene position; On_GameScene_Initialize_Finish moves it down by
		// the same 1000.
		transform.localPosition += new Vector3(0, 1000f, 0);
	}

	// 라이프 사이클 함수들.

	// GameObject 메모리 해제시 호출 됨.
	public virtual void OnDestroy()
	{
		// Only the instance held by the static field clears it, so destroying another instance
		// leaves the cached one in place.
		if(__instance != null && __instance == this)
		{
			Destroy(__instance);
			__instance = null;
		}		
	}
	
#region <== GameLayer Resizing ==>
	public void ResetGameLayerScale(RawMapData rawMapData)
	{
		if (rawMapData == null) return;
		// Either dimension being 9 is enough; other sizes keep the current scale. Example: a
		// 720x1280 screen gives 0.5625 * 1.5789474 + 0.03333 ≈ 0.9215, and wide screens that pass
		// 1 are capped at 1.
		if (rawMapData.rows == 9 || rawMapData.cols == 9)
		{
			const float rate = 1.5789474f;
			float gameBoardSize = (float)Screen.width / (float)Screen.height;
			const float addSize = 0.03333f;
			float result = gameBoardSize * rate + addSize;
			result = Mathf.Min(1f, result);

			transform.localScale = Vector3.one * result;
		}
	}
#endregion

	void On_GameScene_Initialize_Finish(Notification notification)
	{
		// The tween runs for 1 s on the ease-out curve, taking y down by 1000 from wherever the
		// root is now.
		var tfData = TransformData<Vector3>.Init();
		tfData.startValue = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);
		tfData.targetValue = new Vector3(transform.localPosition.x, transform.localPosition.y - 1000f, 0f);
		tfData.time = 1f;
		tfData.curve = TransformData.easeOutCurve;
		StartCoroutine(moveLocalFunc.Method.Name, tfData);

		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.GameLayerParents_Move_Finish, 1f);
	}
	
	void On_PopupAction_Closed_GameResultStatusPopup(Notification notification)
	{
		var tfData = TransformData<Vector3>.Init();
		tfData.startValue = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);
		// Slides right by 1000 from the current position over 1 s with ease-out; nothing here
		// moves it back.
		tfData.targetValue = new Vector3(transform.localPosition.x + 1000f, transform.localPosition.y, 0f);
		tfData.time = 1f;
		tfData.curve = TransformData.easeOutCurve;
		StartCoroutine(moveLocalFunc.Method.Name, tfData);
	}
}
