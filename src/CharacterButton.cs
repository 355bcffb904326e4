/*
 * Shows the last played character's image on a button, along with an upgrade badge that pulses
 * while any character can be upgraded. The image is set at start and whenever a character-selected
 * notification arrives. The badge is rechecked on enable and whenever a popup-closed notification
 * arrives, and each check restarts the pulse coroutine. Clicking sends a notification instead of
 * opening anything itself.
 */
using UnityEngine;
using System.Collections;

public class CharacterButton : MonoBehaviour {
	
	public UISprite characterSprite;
    public UISprite upgradeSprite;
	
	// Use this for initialization
	void Start () {

		SceneSingleton<NotificationCenter>.Instance.AddObserver(OnPopupClosed, Message.PopupWindowClosed);
        SceneSingleton<NotificationCenter>.Instance.AddObserver(On_Character_Selected, Message.Character_Selected);

        UpdateCharacterImage();
	}

	
	void OnDestroy()
	{
		if (SceneSingleton<NotificationCenter>.Instance != null)
		{
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnPopupClosed);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Character_Selected);
		}
	}

    void OnEnable()
    {
        // Every enable sends EventButtonActiveChanged before the badge is rechecked.
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.EventButtonActiveChanged);

        bool active = Singleton<CharacterManager>.Instance.HasUpgradeableCharacter();
        if (upgradeSprite != null)
        {
            upgradeSprite.gameObject.SetActive(active);
            // Starting by method name lets StopCoroutine cancel a pulse loop that is already
            // running, so each enable or popup close leaves a single loop.
            System.Func<IEnumerator> routine = UpgradeIconCoroutine;
            StopCoroutine(routine.Method.Name);
            StartCoroutine(routine.Method.Name);
        }
    }

    void UpdateCharacterImage()
    {
        int lastCharacterId = Singleton<CharacterManager>.Instance.LastPlayedCharacterIndex;
        // -1 means no character has been played yet, which shows the locked image; a known index
        // without raw data falls back to character_0.
        if (lastCharacterId != -1)
        {
            RawCharacterData d = Singleton<CharacterManager>.Instance.GetRawCharacterData(lastCharacterId);
            if (d == null)
            {
                characterSprite.spriteName = "character_0";
            }
            else
            {
                characterSprite.spriteName = d.full_image;
            }
        }
        else
        {
            characterSprite.spriteName = "character_locked";
        }
    }
	
	public void OnButtonClicked()
	{
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Character_Upgrade_Button_Clicked);
	}
	
    protected void OnPopupCreated(Notification notification)
    {
        gameObject.SetActive(false);
    }

	protected void OnPopupClosed(Notification notification)
	{
        bool active = Singleton<CharacterManager>.Instance.HasUpgradeableCharacter();
        if (upgradeSprite != null)
        {
            upgradeSprite.gameObject.SetActive(active);
            System.Func<IEnumerator> routine = UpgradeIconCoroutine;
            StopCoroutine(routine.Method.Name);
            StartCoroutine(routine.Method.Name);
        }
    }

    private void On_Character_Selected(Notification notification)
    {
        UpdateCharacterImage();
    }

    IEnumerator UpgradeIconCoroutine()
    {
        // Adds a TransformBehaviour if the badge lacks one, then plays the bounce-scale animation
        // once a second. The loop notices that the badge has been deactivated only at its next
        // one-second check.
        TransformBehaviour tb = upgradeSprite.GetComponent<TransformBehaviour>();
        if (tb == null)
        {
            tb = upgradeSprite.gameObject.AddComponent<TransformBehaviour>();
        }

        while (upgradeSprite.gameObject.activeSelf)
        {
            tb.PlayAnimation(tb.scaleFunc, TransformData<float>.Init(1, 1.5f, 1.0f, TransformMethod.Bounce));
            yield return new WaitForSeconds(1);
        }
    }

}
