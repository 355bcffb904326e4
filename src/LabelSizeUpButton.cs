/*
 * Toggles a larger font size for a set of labels. It saves the choice under the PlayerPrefs key
 * "label_size_up" and announces each change with a LabelSizeUpButton_Clicked notification.
 */
using System.Collections.Generic;
using UnityEngine;

public class LabelSizeUpButton : MonoBehaviour
{
	public UISprite sprite;
	public LabelSizeData[] sizeData;

	public bool isSizeUp = false;
	private bool init = false;

	/// <summary>
	/// Records each label's starting font size as its normal size, and hides the button sprite
	/// until play starts.
	/// </summary>
	void Awake()
	{
		// small size save
		for (int i = 0; i < sizeData.Length; i++)
		{
			sizeData[i].smallSize = sizeData[i].label.fontSize;
		}

		sprite.enabled = false;
	}

	void Start()
	{
		NotificationCenter.Instance.AddObserver(On_GameManager_State_Changed, Message.GameManager_State_Changed);
	}

	/// <summary>
	/// Applies isSizeUp to every non-null label. Positions move relative to where they are, adding
	/// movePosition when enlarging and subtracting it when returning to normal, so calls must
	/// alternate between the two states to land back at the start.
	/// </summary>
	void ResetSize()
	{
		if (isSizeUp)
		{
			for (int i = 0; i < sizeData.Length; i++)
			{
				LabelSizeData data = sizeData[i];
				if (data.label == null)
				{
					continue;
				}

				data.label.fontSize = data.largeSize;
				data.label.spacingX = data.spaceX;
				data.label.transform.localPosition += data.movePosition;
			}

			sprite.spriteName = "ui_glass_m";
		}
		else
		{
			for (int i = 0; i < sizeData.Length; i++)
			{
				LabelSizeData data = sizeData[i];
				if (data.label == null)
				{
					continue;
				}

				data.label.fontSize = data.smallSize;
				data.label.spacingX = 0;
				data.label.transform.localPosition -= data.movePosition;
			}

			sprite.spriteName = "ui_glass_p";
		}
	}

	public void OnButtonClicked()
	{
		// Clicks count only while the game is waiting for input.
		if (GameManager.Instance.newState != GameManager.GameState.Input)
		{
			return;
		}

		isSizeUp = !isSizeUp;

		if (isSizeUp == true)
		{
			PlayerPrefs.SetInt("label_size_up", 1);
		}
		else PlayerPrefs.SetInt("label_size_up", 0);


		ResetSize();

		SoundManager.PlayGameSceneSound(EGameSceneSound.MGlass);

		Dictionary<string, object> userInfo = new Dictionary<string, object>();
		userInfo.Add("isSizeUp", isSizeUp);

		NotificationCenter.Instance.PostNotification(Message.LabelSizeUpButton_Clicked, userInfo);
	}

	void On_GameManager_State_Changed(Notification notification)
	{
		GameManager.GameState current = (GameManager.GameState)notification.userInfo["current"];
		if (current == GameManager.GameState.Input)
		{
			// The button appears when input is awaited and no move has been used yet. A saved
			// enlarged setting is then applied once, guarded by init.
			if (GameManager.Instance.moveCount == GameManager.Instance.rawMapData.maxBlockMoveCount)
			{
				sprite.enabled = true;

				int isSizeUp = PlayerPrefs.GetInt("label_size_up", 0); 
				if (isSizeUp == 1 && init == false)
				{
					this.isSizeUp = true;
					this.init = true;
					ResetSize();
					SoundManager.PlayGameSceneSound(EGameSceneSound.MGlass);

					Dictionary<string, object> userInfo = new Dictionary<string, object>();
					userInfo.Add("isSizeUp", this.isSizeUp);

					NotificationCenter.Instance.PostNotification(Message.LabelSizeUpButton_Clicked, userInfo);
				}
			}
		}
	}
}
