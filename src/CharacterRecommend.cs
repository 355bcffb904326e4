/*
 * Shows a recommended-character badge on the game start popup, which pops in and colors its
 * background green when the last played character is the recommended one and red otherwise. While
 * the selected character differs from the recommendation, the badge wiggles. Start reads the map
 * data from a GameStartPopup found in the scene and destroys the badge when the map's
 * recommendation is -1. Clicking makes the recommended character the last played one and posts a
 * notification with its id. Notifications for popup creation and character selection restart the
 * intro and track the selected index.
 */
using UnityEngine;
using System.Collections;

public class CharacterRecommend : TransformBehaviour 
{
	public UISprite characterSprite;
	public UISprite backgroundColorSprite;

	MapData mapData;
	RawMapData rawMapData;
	CharacterData characterData;
	CharacterSelectItem characterSelectItem;

	/// <summary>
	/// Index of the currently selected character, seeded from the last played one in Awake and
	/// updated on selection; the wiggle loop compares it with the recommendation.
	/// </summary>
	int characterIndex = -1;

	#region Monobehavuiour

	void Awake() {
		base.Awake();

		if (SceneSingleton<NotificationCenter>.Instance != null) {
			NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
			center.AddObserver(On_PopupWindowCreated, Message.PopupWindowCreated);
			center.AddObserver(On_CharacterSelectItem_Selected, Message.CharacterSelectItem_Selected);
		}

		characterIndex = Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex;
	}

	void OnEnable() {
		// Each enable restarts the intro from zero scale and cancels any wiggle still running.
		StopAllCoroutines();
		transform.localScale = Vector3.zero;
		StartCoroutine(ScaleCoroutine());
	}

	void Start() {
		GameStartPopup popup = FindObjectOfType(typeof(GameStartPopup)) as GameStartPopup;
		if (popup != null)
		{
			mapData = popup.MapData;
			rawMapData = popup.RawMapData;
			if (rawMapData.recommendCharacterId == -1)
			{
				Destroy (gameObject);
				return;
			}

			characterData = Singleton<CharacterManager>.Instance.GetCharacterData(rawMapData.recommendCharacterId);
			characterSprite.spriteName = characterData.RawCharacterData.full_image;

			SetCharacterSprite();
		}
	}

	void OnDestroy() {
		if (SceneSingleton<NotificationCenter>.Instance != null) {
			NotificationCenter center = SceneSingleton<NotificationCenter>.Instance;
			center.RemoveObserver(On_PopupWindowCreated);
			center.RemoveObserver(On_CharacterSelectItem_Selected);
		}
	}


	/// <summary>
	/// Recolors every frame so the background follows LastPlayedCharacterIndex wherever it changes,
	/// including in OnButtonClicked.
	/// </summary>
	void Update()
	{
		SetCharacterSprite();
	}
	#endregion

	void SetCharacterSprite()
	{
		if (Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex == rawMapData.recommendCharacterId)
		{
			backgroundColorSprite.color = Color.green;
		} else {
			backgroundColorSprite.color = Color.red;
		}
	}

	public void OnButtonClicked()
	{
		Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex = rawMapData.recommendCharacterId;

		System.Collections.Generic.Dictionary<string, object> messageData = new System.Collections.Generic.Dictionary<string, object>();
		messageData.Add("recommendCharacterId",rawMapData.recommendCharacterId);
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.CharacterRecommend_Clicked,messageData);
	}

	IEnumerator ScaleCoroutine()
	{
		yield return new WaitForSeconds(0.5f);
		// Tweens are started by method name on this TransformBehaviour, so StopAllCoroutines in
		// OnEnable or On_PopupWindowCreated stops them as well.
		StartCoroutine(scaleFunc.Method.Name, new TransformData<float>(0f, 1f, 0.2f));
		yield return new WaitForSeconds(1f);
		float time = 0.1f;
		// Each cycle, if the selection is not the recommendation, the badge rocks 0, 10, -10, 10,
		// -10, 10, 0 degrees in six 0.1 s tweens, then rests 2 s.
		while (true)
		{
			if (rawMapData.recommendCharacterId != characterIndex)
			{
				StartCoroutine(localRotateFunc.Method.Name, new TransformData<float>(0,10f,time));
				yield return new WaitForSeconds(time);
				StartCoroutine(localRotateFunc.Method.Name, new TransformData<float>(10f,-10f,time));
				yield return new WaitForSeconds(time);
				StartCoroutine(localRotateFunc.Method.Name, new TransformData<float>(-10f,10f,time));
				yield return new WaitForSeconds(time);
				StartCoroutine(localRotateFunc.Method.Name, new TransformData<float>(10f,-10f,time));
				yield return new WaitForSeconds(time);
				StartCoroutine(localRotateFunc.Method.Name, new TransformData<float>(-10f,10f,time));
				yield return new WaitForSeconds(time);
				StartCoroutine(localRotateFunc.Method.Name, new TransformData<float>(10,0f,time));
				yield return new WaitForSeconds(time);
			}
			yield return new WaitForSeconds(2f);
		}
	}

	#region Message
	private void On_PopupWindowCreated(Notification notification) {
		
		PopupBase popup = (PopupBase)notification.userInfo["popup"];
		
		// Only a new GameStartPopup replays the pop-in; other popups are ignored.
		if (popup is GameStartPopup) {
			StopAllCoroutines();
			transform.localScale = Vector3.zero;
			StartCoroutine(ScaleCoroutine());
		}
	}

	private void On_CharacterSelectItem_Selected(Notification notification)
	{
		characterSelectItem = (CharacterSelectItem)notification.userInfo["characterSelectItem"];
		characterIndex = characterSelectItem.characterData.Index;
	}
	#endregion
}
