/*
 * Drives one row of the mailbox list. initItem picks the buttons, icons and labels from the
 * message type, the metadata JSON and the gift, loads the sender photo and formats the time left.
 * The get and send buttons claim the mail on the server through receiveMail and may answer with a
 * Facebook app request or a ticket mail. The network and Facebook callbacks then hide the loading
 * panel and schedule RemoveMessageItemCell. Removal drops the message from MessageBoxManager,
 * takes the row out of the shared grid and posts RemoveMessageItem so the popup can recount. The
 * fields set in initItem are what every later handler reads.
 */
using UnityEngine;
using System;
using Facebook.MiniJSON;
using Facebook.Unity;
using System.Collections.Generic;

/// <summary>
/// MessageBoxPopup creates each cell, assigns grid and then calls initItem once per message.
/// </summary>
public class MessageBoxItemCell : MonoBehaviour {

	/// <summary>
	/// Assigned by the popup that creates the cell; when it is null, removal skips the grid and the
	/// row object stays in place.
	/// </summary>
	public UIGrid grid;

	public UISprite spriteMessageType;
	public UILabel labelTicketIndex;
	public UILabel labelName;
	public UILabel labelDesc;
	public UILabel labelRemainTime;
	
	public UIBasicSprite texturePhoto;
	
	public GameObject objGetButton;
	public GameObject objSendButton;
	
	string userid;
	string messageid;
	MessageData.EMessageType messgeType;

	public GameObject objGift;
	public UISprite spriteGift;
	public UILabel labelGiftAmount;

	/// <summary>
	/// Kept only when initItem receives a gift; the local-gift claim and the reward sounds both
	/// check it for null.
	/// </summary>
	Gift gift;

	bool reSendHeart;
	/// <summary>
	/// Stays null when initItem gets empty metadata; ticket types read its chapter entry directly,
	/// so their metadata must carry one.
	/// </summary>
	private Dictionary<string, object> dicMetaData;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// _remain_time is in seconds and a negative value hides the timer; _meta_data is a JSON object
	/// string parsed with MiniJSON.
	/// </summary>
	public void initItem(string _photo_url, string _name, string _userid, string _messageid, MessageData.EMessageType _messgeType, long _remain_time, Gift _gift, string _meta_data){
		userid = _userid;
		messageid = _messageid;
		messgeType = _messgeType;
		
		if(!String.IsNullOrEmpty(_meta_data)) {

			// A JSON value that is not an object yields null through the as cast.
			dicMetaData = Json.Deserialize(_meta_data) as Dictionary<string, object>;
		}

		labelName.text = _name;
		// Each branch chooses which button shows: received items get the get button, requests from
		// friends get the send button.
		if(messgeType == MessageData.EMessageType.MT_RECV_HEART) {
			
			objGetButton.SetActive(true);
			objSendButton.SetActive(false);
			objGift.SetActive (false);
			spriteMessageType.spriteName = "message_icon_lives";
			labelTicketIndex.gameObject.SetActive(false);
			labelDesc.text = Localization.Get("message_recv_life");
			
		} else if(messgeType == MessageData.EMessageType.MT_REQ_HEART) {
			
			objGetButton.SetActive(false);
			objSendButton.SetActive(true);
			objGift.SetActive (false);
			spriteMessageType.spriteName = "message_icon_lives";
			labelTicketIndex.gameObject.SetActive(false);
			labelDesc.text = Localization.Get("message_ask_life");
			
		} else if(messgeType == MessageData.EMessageType.MT_RECV_TICKET) {
			
			objGetButton.SetActive(true);
			objSendButton.SetActive(false);
			objGift.SetActive (false);
			spriteMessageType.spriteName = "message_icon_ticket";
			labelTicketIndex.gameObject.SetActive(true);

			// The stored chapter is offset by two for display, so a chapter value of 3 shows Ep.5.
			int chapter = Convert.ToInt32(dicMetaData["chapter"]);
			labelTicketIndex.text= "Ep." + (chapter+2).ToString();
			labelDesc.text = Localization.Get("message_recv_ticket");
			
		} else if(messgeType == MessageData.EMessageType.MT_REQ_TICKET) {
			
			objGetButton.SetActive(false);
			objSendButton.SetActive(true);
			objGift.SetActive (false);
			spriteMessageType.spriteName = "message_icon_ticket";
			labelTicketIndex.gameObject.SetActive(true);

			int chapter = Convert.ToInt32(dicMetaData["chapter"]);
			labelTicketIndex.text= "Ep." + (chapter+2).ToString();
			labelDesc.text = Localization.Get("message_ask_ticket");
			
		} else if(messgeType == MessageData.EMessageType.MT_LOCAL_HEART_1 || messgeType == MessageData.EMessageType.MT_LOCAL_HEART_2) {
			
			objGetButton.SetActive(true);
			objSendButton.SetActive(false);
			objGift.SetActive (false);
			spriteMessageType.spriteName = "message_icon_lives";
			labelTicketIndex.gameObject.SetActive(false);
			labelDesc.text = Localization.Get("message_recv_life");

			// For local hearts _name is a localization key rather than a display name, so the name
			// label set above is replaced.
			labelName.text = Localization.Get(_name);
		} else if(messgeType == MessageData.EMessageType.MT_RECV_MASTER_GIFT || messgeType == MessageData.EMessageType.MT_RECV_DAILYMISSION_REWARD || messgeType == MessageData.EMessageType.MT_LOCAL_GIFT) {
			
			objGetButton.SetActive(true);
			objSendButton.SetActive(false);
			objGift.SetActive (true);
			labelName.gameObject.SetActive (false);
			texturePhoto.gameObject.SetActive (false);

			// With the name hidden the description is raised 35 units; this adds to the current
			// position rather than setting one.
			labelDesc.transform.localPosition += new Vector3(0, 35, 0);


			if(messgeType == MessageData.EMessageType.MT_RECV_MASTER_GIFT) {
				labelDesc.text = Localization.Get("message_arrive_gift");
				spriteMessageType.spriteName = "message_icon_gift";
				labelTicketIndex.gameObject.SetActive(false);			
				spriteMessageType.transform.localPosition += new Vector3(0, -20, 0);
			 
				} else if(messgeType == MessageData.EMessageType.MT_RECV_DAILYMISSION_REWARD || messgeType == MessageData.EMessageType.MT_LOCAL_GIFT) {					
				labelDesc.text = Localization.Get("message_dailymission_reward");
				
					
				// Without a character entry the type icon keeps whatever sprite the prefab already
				// had.
				if(dicMetaData != null && dicMetaData.ContainsKey("character")) {
						int char_no = Convert.ToInt32(dicMetaData["character"]);
						// A non-negative index shows that character's full image resized to 60 by
						// 90; a negative one falls back to the gift icon moved down 20 units, as
						// for the master gift.
						if(char_no >= 0) {
							RawCharacterData rawData = Singleton<CharacterManager>.Instance.GetRawCharacterData(char_no);
							spriteMessageType.spriteName = rawData.full_image;
							spriteMessageType.width = 60;
							spriteMessageType.height = 90;
						} else {

							spriteMessageType.spriteName = "message_icon_gift";
							spriteMessageType.transform.localPosition += new Vector3(0, -20, 0);
						
						}
				}
				labelTicketIndex.gameObject.SetActive(false);
			}

			if(_gift != null) {

				gift = _gift;

				
				// display_item_type picks the icon: 0, 1 and 3 use fixed sprites, and 2 looks up
				// an item icon from item_index and item_kind. Any other value leaves both the
				// sprite and the amount label as they were.
				if(_gift.display_item_type == 0) {
					
					spriteGift.spriteName = "ui_coin";
					spriteGift.MakePixelPerfect();
					labelGiftAmount.text = _gift.display_item_vlaue.ToString();
											
				} else if(_gift.display_item_type == 1) {
					
					spriteGift.spriteName = "lives_ui";
					spriteGift.MakePixelPerfect();
					labelGiftAmount.text = _gift.display_item_vlaue.ToString();
					
				} else if(_gift.display_item_type == 3) {
					
					spriteGift.spriteName = "ui_diamond";
					spriteGift.MakePixelPerfect();
					labelGiftAmount.text = _gift.display_item_vlaue.ToString();
				}
				
				if(_gift.display_item_type == 2) {
					
					EItemUID itemUID = Utility.FindItemType(_gift.item_index, (EItemCategory)_gift.item_kind);
					ItemMetaData itemMeta = Singleton<GameDataManager>.Instance.GetItemData(itemUID);
					string spriteName = itemMeta.IconSpriteName;
					
					spriteGift.spriteName = spriteName;
					spriteGift.MakePixelPerfect();
					labelGiftAmount.text = _gift.display_item_vlaue.ToString();
				}
			}
			
			
		}
		
		// Names with these markers are resource names loaded from Textures/CharacterThumb; any
		// other non-empty value is fetched through the web texture cache, which calls
		// onDownloadImage.
		if(_photo_url.Contains("thumb_ch") || _photo_url.Contains("thumb_oz")) {
		
			Texture unityTex = (Texture)Resources.Load("Textures/CharacterThumb/" + _photo_url);
			Utility.SafeSetTexture(ref texturePhoto, unityTex);

		} else if(!string.IsNullOrEmpty(_photo_url)) {
			SceneSingleton<WebTextureCacheManager>.Instance.GetTexture(_photo_url, new WebTextureCacheCallback(onDownloadImage));
		}

		if(_remain_time < 0) {
			
			labelRemainTime.gameObject.SetActive(false);
			
		} else {
			
			labelRemainTime.gameObject.SetActive(true);
			
			// Seconds are turned into ticks so TimeSpan can split them into days, hours and
			// minutes.
			TimeSpan tsLocal = new TimeSpan(TimeSpan.TicksPerSecond * _remain_time);
			
			string string_time = string.Empty;
			
			// Only the largest whole unit is shown, truncated: 90000 seconds is 1.04 days and
			// shows 1D, 5400 seconds shows 1H, and 30 seconds falls through to 1M.
			if(tsLocal.TotalDays >= 1) {
				
				string_time = string.Format("{0}D", (int)tsLocal.TotalDays);
				
			} else if(tsLocal.TotalHours >= 1) {
				
				string_time = string.Format("{0}H", (int)tsLocal.TotalHours);
				
			} else if(tsLocal.TotalMinutes >= 1) { 
				
				string_time = string.Format("{0}M", (int)tsLocal.TotalMinutes);
				
			} else {
				
				string_time = string.Format("1M");
				
			}
			
			labelRemainTime.text = string_time;
			
		}
	}
		
	protected void onDownloadImage(Texture2D texture) {
		Utility.SafeSetTexture(ref texturePhoto, texture);
	}

	/// <summary>
	/// Bound to the send button of request rows. It first claims the request mail, whose callback
	/// removes the row, and then answers with a Facebook heart request or a ticket mail.
	/// </summary>
	public void SendHeartButtonClicked() {

		LoadingPanel.Show();
		LoadingPanel.Status(Localization.Get("loading"));
		
		SceneSingleton<NetworkHandler>.Instance.receiveMail(messageid, new OnNetworkResult(handleParseReceiveMail));
		
		if(messgeType == MessageData.EMessageType.MT_REQ_HEART) {
			SendHeartButtonClickedEx(false);
			
		} else if(messgeType == MessageData.EMessageType.MT_REQ_TICKET) {
			
			SendTicket();
		}
	}

	/// <summary>
	/// Sends a ticket back to the requester with the chapter taken from the request's metadata;
	/// handleParseSendMail removes the row on success.
	/// </summary>
	void SendTicket() {
		
		LoadingPanel.Show();
		LoadingPanel.Status(Localization.Get("loading"));
		
		List<string> targets = new List<string>();
		targets.Add(userid);

		int chapter = Convert.ToInt32(dicMetaData["chapter"]);
		
		SceneSingleton<NetworkHandler>.Instance.sendMail(targets, 
		                                                                   MessageData.EMessageType.MT_RECV_TICKET,
		                                                                    chapter,
		                                                                   new OnNetworkResult(handleParseSendMail));
	}

	/// <summary>
	/// resend is true when a received heart is being returned after it was claimed, which only
	/// changes the dialog title and text.
	/// </summary>
	void SendHeartButtonClickedEx(bool resend) {
		
		Debug.Log("SendHeart Requset to [" + userid + ":" + labelName.text + "]");
		
		reSendHeart = resend;
		
		string title = Localization.Get("fb_request_send_title");
		string msg = Localization.Get("fb_request_send_desc");
		if(resend) {
			title = Localization.Get("fb_request_resend_title");
			msg = Localization.Get("fb_request_resend_desc");
		} else {
			title = Localization.Get("fb_request_send_title");
			msg = Localization.Get("fb_request_send_desc");
		}
		// userid may hold several ids separated by commas, and each one becomes a request
		// recipient.
		string[] user_ids = userid.Split(',');

		
		// The result arrives in FacebookAppRequsetCallback, and the server mail for the heart is
		// only sent from there.
		FB.AppRequest( 
		              msg,				   
		              user_ids,
		              null,
		              null,
		              null,
		              string.Empty,
		              title,
		              FacebookAppRequsetCallback 
		              );
	}
	
	/// <summary>
	/// Every outcome schedules RemoveMessageItemCell, so the row goes away whether the request
	/// failed, was sent or was cancelled.
	/// </summary>
	protected void FacebookAppRequsetCallback(IAppRequestResult result) {
		string str;
		if(!string.IsNullOrEmpty(result.Error)) {
			str = "Error Response:\n" + result.Error;
			
			Debug.Log(str);
			
			Invoke("RemoveMessageItemCell", 0.1f);
			
		} else if (!result.Cancelled) {
			
			List<string> toUserIDs = new List<string>();
			
			foreach(string user_temp in result.To) {
				
				Debug.Log("to ::::" + user_temp);
				
				// 중복 제거
				if(!toUserIDs.Contains(user_temp)) {
					toUserIDs.Add(user_temp);
				}
			}
			
			// Hearts pass -1 where tickets pass their chapter; handleParseSendMail hides the
			// loading panel shown here.
			if(toUserIDs.Count > 0) {
				
				LoadingPanel.Show();
				LoadingPanel.Status(Localization.Get("loading"));
				SceneSingleton<NetworkHandler>.Instance.sendMail (toUserIDs, MessageData.EMessageType.MT_RECV_HEART, -1, new OnNetworkResult(handleParseSendMail));
				
			}
			
			// Invoke finds the method by its name string, so renaming RemoveMessageItemCell breaks
			// these delayed calls.
			Invoke("RemoveMessageItemCell", 0.1f);
			
		} else {
			
			str = "Empty Response\n";
			
			Debug.Log(str);
			
			Invoke("RemoveMessageItemCell", 0.1f);
		}
	}

	/// <summary>
	/// Local hearts and local gifts are settled on the device without a server call; all other
	/// received mail is claimed through receiveMail.
	/// </summary>
	public void GetHeartButtonClicked() {

		if (messgeType == MessageData.EMessageType.MT_LOCAL_HEART_1 || messgeType == MessageData.EMessageType.MT_LOCAL_HEART_2) {
			UserDataManager.Instance.AddLife (1);
			SoundManager.PlayMapSceneSound (EMapSceneSound.LifeGet);
			RemoveMessageItemCell ();
		} else if(messgeType == MessageData.EMessageType.MT_LOCAL_GIFT && gift != null) {

			// The item category is item_kind, as initItem builds the icon from it.
			EItemUID itemUid = Utility.FindItemType(gift.item_index, (EItemCategory)gift.item_kind);
			// Get Local Gift
			SceneSingleton<ItemManager>.Instance.AddItemToInventory(itemUid);
			SoundManager.PlayMapSceneSound(EMapSceneSound.LifeGet);
			RemoveMessageItemCell();

		} else {
			// Reached by server mail and also by a local gift whose gift object is null.
			LoadingPanel.Show();
			LoadingPanel.Status(Localization.Get("loading"));
			
			SceneSingleton<NetworkHandler>.Instance.receiveMail(messageid, new OnNetworkResult(handleParseReceiveMail));			
		}
	}


	/// <summary>
	/// Removes the message from MessageBoxManager first and then the row. The row is destroyed only
	/// when the grid actually held it, and the RemoveMessageItem notification lets MessageBoxPopup
	/// refresh its count.
	/// </summary>
	void RemoveMessageItemCell() {
		SceneSingleton<MessageBoxManager>.Instance.RemoveMessage(messageid);
		
		if(grid != null) {
			
			if(grid.RemoveChild(transform)) {
				
				NGUITools.Destroy(this.gameObject);
				grid.Reposition();
				
			}
		}
		
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.RemoveMessageItem);		
		
	}
	
	
	/// <summary>
	/// On a failed claim nothing more happens and the row stays. On success the row is removed,
	/// except for received hearts, which go on to the resend dialog.
	/// </summary>
	void handleParseReceiveMail(NetworkResult t) {
		
		LoadingPanel.Hide();
		
		bool result = false;
		
		
		result = NetworkHandlerCallback.onReceiveMail(t);
		
		if(result) {
			if(messgeType == MessageData.EMessageType.MT_RECV_HEART) {
				
				// A received heart adds a life locally once the server has given it, except in the canvas build.
				if(!Utility.IS_CANVAS_VERSION) {
					UserDataManager.Instance.AddLife(1);
				}
				// Offers to send a heart back; the row is removed later by the Facebook callback,
				// hence the early return.
				SendHeartButtonClickedEx (true);
				return;
			} else if(messgeType == MessageData.EMessageType.MT_RECV_MASTER_GIFT || messgeType == MessageData.EMessageType.MT_RECV_DAILYMISSION_REWARD) {
				
				// The sound depends on the gift: type 0 plays the coin sound, type 3 the gem
				// sound, and other types play none.
				if(gift != null) {
					if(gift.display_item_type == 0) {
						SoundManager.PlayCoinSound();
					}
					if(gift.display_item_type == 3) {
						SoundManager.PlayGemSound();
					}
				}
				Invoke("RemoveMessageItemCell", 0.1f);
				
			} else if(messgeType == MessageData.EMessageType.MT_RECV_TICKET 
				          || messgeType == MessageData.EMessageType.MT_REQ_TICKET) {
				
				Invoke("RemoveMessageItemCell", 0.1f);

			} else {
				Invoke("RemoveMessageItemCell", 0.1f);
			}
		}
	}
	

	/// <summary>
	/// Heart sends need no removal here because the Facebook callback has already scheduled it; the
	/// loading panel is hidden on both success and failure.
	/// </summary>
	void handleParseSendMail(NetworkResult t) {
		
		bool result = false;
		result = NetworkHandlerCallback.onSendMail(t);
		
		if(result) {
			Debug.Log("[PARSE] success SendMail");

			if(messgeType == MessageData.EMessageType.MT_RECV_TICKET 
				           || messgeType == MessageData.EMessageType.MT_REQ_TICKET) {
				Invoke("RemoveMessageItemCell", 0.1f);
			}
			
		} else {
			Debug.Log("[PARSE] error SendMail");
		}
		
		LoadingPanel.Hide();
	}
}
