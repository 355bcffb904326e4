/*
 * Runs a prize wheel panel. On enable it shows the board and starts TimerOn, which greys out and
 * locks spinning while a cooldown of ROULETTE_COOL_TIME hours since lastRouletteTime runs,
 * offering a reset item or an ad instead. A spin starts SpinBoard, which keeps turning whole
 * circles until networkReturn is set, either by the server callback or by GetRouletteItemAtLocal;
 * both also fill targetRotation and rewardData. SpinBoard then slows the board onto
 * targetRotation, opens the collect popup and clears isSpinning. OK applies the reward through
 * ProcessReward and restarts the timer. isSpinning locks close, OK and reset, and okButtonClicked
 * stops a reward from being claimed twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RoulettePanel : TransformBehaviour {

    public static int ROULETTE_COOL_TIME = 2;

	public RouletteRealRatio[] realRatio;
	/// <summary>
	/// Built in Awake as a running total of realRatio, so each entry holds the upper edge of its
	/// slice.
	/// </summary>
	public RouletteRealRatio[] revisionRatio;

	public System.Collections.Generic.List<BoardRatio> boardRatioList;
    	
	public GameObject spinBoard;
	
	public GameObject collectPopup;
	
	public GameObject board;
	public UISprite markerSprite;
	public UISprite boardSprite;
	
	public UISprite spinButtonSprite;
	public UILabel spinButtonLabel;
	
	public UISprite resetButtonSprite;
	public UILabel resetButtonLabel;

	public UISprite itemSprite;
	public UISprite itemBackSprite;
	
	public UILabel itemCountLabel;
	public UILabel descrptionLabel;
	
	public UILabel labelTime;

	/// <summary>
	/// Sum of all realRatio weights, which is the top of the range GetItem draws from.
	/// </summary>
	private float totalRatio = 0;
	public float maxBoardSpeed = 1000;
	
	/// <summary>
	/// Board angle the spin must end on, taken from the matching BoardRatio range.
	/// </summary>
	public float targetRotation = 0;
	public bool isSpinning = false;
	/// <summary>
	/// Cleared before a spin and set once a result is known; SpinBoard loops whole turns until it
	/// becomes true.
	/// </summary>
	public bool networkReturn = false;
	private bool okButtonClicked = false;

	private RoulleteRewardData rewardData;

	/// <summary>
	/// Last remaining time written to labelTime, so the label is only rewritten when the value
	/// changes; -1 means nothing written yet.
	/// </summary>
	private double prevRemainTime = -1;

	public WatchAdsButton adsButton = null;
	
	protected new void Awake()
	{
		base.Awake();
		// Weights 50, 30 and 20 become cumulative edges 50, 80 and 100, with totalRatio 100.
		revisionRatio = new RouletteRealRatio[realRatio.Length];
		
		for(int i = 0; i < realRatio.Length; i++)
		{
			totalRatio+= realRatio[i].persent;
			RouletteRealRatio rTemp = new RouletteRealRatio();
			rTemp.item = realRatio[i].item;
			rTemp.persent = totalRatio;
			revisionRatio[i] = rTemp;
		}

		this.rewardData = new RoulleteRewardData();
	}
	
	private void OnEnable()
    {
		SetActiveWithAnimation(this.spinBoard, true);
		collectPopup.SetActive(false);
		// Stopping by name first keeps only one TimerOn running when the panel is enabled again.
		StopCoroutine("TimerOn");
		StartCoroutine("TimerOn");

        var center = SceneSingleton<NotificationCenter>.Instance;
        // The observer added here is removed in OnDisable, so it is only live while the panel is
        // enabled.
        center.AddObserver(On_AdsManager_Ads_WatchFinished, Message.AdsManager_Ads_WatchFinished);
        center.PostNotification(Message.RoulettePanel_Enabled);
	}

    private void OnDisable()
    {
        // The singleton is checked because it may already be gone when the panel is disabled
        // during teardown.
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            var center = SceneSingleton<NotificationCenter>.Instance;
            center.RemoveObserver(On_AdsManager_Ads_WatchFinished);
            center.PostNotification(Message.RoulettePanel_Disabled);
        }        
    }
    		
	private void Update()
	{
		// Turns the glow behind the reward icon 30 degrees per second.
		this.itemBackSprite.transform.Rotate(Vector3.forward, 30.0f *Time.deltaTime);
	}

	private void Roulette()
	{
		// Restarting by name keeps only one SpinBoard loop running.
		StopCoroutine("SpinBoard");
		StartCoroutine("SpinBoard");
	}

	private float GetBoardRotation(string item)
	{
		// Linear search, so the first BoardRatio with the same item key wins; the angle is drawn
		// at random from its min to max range so the stop point varies inside the slice.
		for(int i = 0; i < boardRatioList.Count; i++)
		{
			BoardRatio br = boardRatioList[i];
            Debug.Log(string.Format("item : {0} , br.item : {1}", item, br.item));
            
			if(string.Equals(br.item, item))
			{
				var result = UnityEngine.Random.Range(br.minRotation, br.maxRotation);
                Debug.Log(string.Format("rotation : {0}", result));
				return result;
			}
		}
		
		// With no match the board stops at angle 0.
		Debug.LogError(string.Format("Can not find [{0}] in BoardRatio", item));
		return 0;
	}
	
	private string GetItem()
	{
        if (Config.IS_TEST_MODE)
            return this.revisionRatio[4].item;

		// randonRatio
		float randomRatio = UnityEngine.Random.Range(0, totalRatio);
		// The first cumulative edge at or above the draw is chosen: with edges 50, 80 and 100, a
		// draw of 65 selects the second entry.
		for(int i = 0; i < revisionRatio.Length; i++)
		{
			if(randomRatio <= revisionRatio[i].persent )
			{
				return  revisionRatio[i].item;
			}
		}		
		return revisionRatio[0].item;
	}

	private string GetItem(int index)
	{
		// The server sends an index into the cumulative table; an index outside the table throws.
		return revisionRatio[index].item;
	}

	private void OpenCollectPopup()
	{
		SoundManager.PlayMapSceneSound(EMapSceneSound.Roulette_Result);
		SetActiveWithAnimation(spinBoard, false);
		SetActiveWithAnimation(collectPopup, true);
	}
	
	public void TimerOnOff(bool onoff)
	{
		// The timer label and ad button are only visible while the cooldown runs.
		this.labelTime.gameObject.SetActive(onoff);
        if (this.adsButton != null)
            this.adsButton.gameObject.SetActive(onoff);

		//off
		if(onoff)
		{
			this.markerSprite.color = Color.gray;
			this.boardSprite.color = Color.gray;
			
			this.spinButtonSprite.color = Color.gray;
			this.spinButtonLabel.color = Color.gray;
			this.spinButtonSprite.GetComponent<Collider>().enabled = false;
			
			int resetItemCount = SceneSingleton<ItemManager>.Instance.GetItemCountFromInventory(EItemUID.Etc_ResetRoulette);
			// With a reset item in the inventory, the reset button and its count replace the spin
			// button.
			if(resetItemCount > 0)
			{
				resetButtonSprite.gameObject.SetActive(true);
				resetButtonLabel.text = "(Available:"+resetItemCount+")";
				
				spinButtonSprite.gameObject.SetActive(false);
				spinButtonLabel.gameObject.SetActive(false);
			}
			else
			{
				resetButtonSprite.gameObject.SetActive(false);

				spinButtonSprite.gameObject.SetActive(true);
				spinButtonLabel.gameObject.SetActive(true);
			}
		}
		//on
		else
		{
			// false means a spin is available: everything returns to white and the spin collider
			// is enabled.
			spinButtonSprite.gameObject.SetActive(true);
			spinButtonLabel.gameObject.SetActive(true);
			
			this.markerSprite.color = Color.white;
			this.boardSprite.color = Color.white;
			
			this.spinButtonSprite.color = Color.white;
			this.spinButtonLabel.color = Color.white;
			this.spinButtonSprite.GetComponent<Collider>().enabled = true;

			resetButtonSprite.gameObject.SetActive(false);
		}
	}
	
	private void SetActiveWithAnimation(GameObject go, bool enable)
	{
		if(enable)
		{
			go.SetActive(true);
			// Each enable refreshes the reward icon and amount from rewardData, so the collect
			// popup shows the current result; a reward type that matches none of the cases leaves
			// the last values on screen.
			go.GetComponent<Animator>().Play("enabled_anim");
			if (rewardData != null)
			{
				if (this.rewardData.RewardType == RoulleteRewardData.ERouletteRewardType.Coin)
				{
					this.itemSprite.spriteName = "ui_coin";
					this.itemCountLabel.text = this.rewardData.RewardValue + " " + Localization.Get("coin");
				}
				else if (this.rewardData.RewardType == RoulleteRewardData.ERouletteRewardType.Live)
				{
					this.itemSprite.spriteName = "lives_ui";
					this.itemCountLabel.text = "x " + this.rewardData.RewardValue;
				}
				else if (this.rewardData.RewardType == RoulleteRewardData.ERouletteRewardType.Gem)
				{
					this.itemSprite.spriteName = "ui_diamond";
					this.itemCountLabel.text = this.rewardData.RewardValue + " " + Localization.Get("shop_event_gems");
				}
			}
		}
		else
		{
			// Only an active object is faded out; DisableAnimationCoroutine deactivates it once
			// its closing animation ends.
			if (go.activeSelf) {
				StartCoroutine("DisableAnimationCoroutine", go);
			}
		}
	}
    
	private void ProcessReward(RoulleteRewardData _data, Vector3 positionW)
	{
		if(_data.RewardType == RoulleteRewardData.ERouletteRewardType.Coin)
		{
			// Only positive amounts grant anything; the canvas build only animates, while the
			// other build calls AddMoneyWithAnimation.
			if(_data.RewardValue > 0)
			{
				SoundManager.PlayCoinSound();
				if (Utility.IS_CANVAS_VERSION) {
					MoneyAniManager.Instance.ShowMoneyAnimation(positionW, ECurrencyType.Coin, _data.RewardValue);
				} else {
					MoneyAniManager.Instance.AddMoneyWithAnimation(positionW, ECurrencyType.Coin, _data.RewardValue, true);
				}
			}
		}
		if(_data.RewardType == RoulleteRewardData.ERouletteRewardType.Gem)
		{
			if(_data.RewardValue > 0)
			{
				SoundManager.PlayGemSound();
				Vector3 target = MoneyAniManager.Instance.transform.InverseTransformPoint(positionW);
				if (Utility.IS_CANVAS_VERSION) {
					MoneyAniManager.Instance.ShowMoneyAnimation(positionW, ECurrencyType.Gem, _data.RewardValue);
				} else {
					MoneyAniManager.Instance.AddMoneyWithAnimation(positionW, ECurrencyType.Gem, _data.RewardValue, true);
				}
			}
		}
		else if(_data.RewardType == RoulleteRewardData.ERouletteRewardType.Live)
		{
			if(_data.RewardValue > 0)
			{
				// Each heart becomes its own local message, so three hearts add three messages,
				// then one UpdateNotificationAlert is sent.
				for(int i = 0; i < _data.RewardValue; i++)
				{
					DateTime utcNow = DateTime.UtcNow;
					// The message time is two days ahead, in seconds, since DateTime ticks are 100
					// ns and 10,000,000 of them make a second.
					utcNow = utcNow.AddDays(2.0);
					MessageData.EMessageType type = MessageData.EMessageType.MT_LOCAL_HEART_1;
					SceneSingleton<MessageBoxManager>.Instance.AddMessageAtLocal(type, "message_recv_life", "Wicked OZ", "Wicked OZ", "thumb_oz", utcNow.Ticks / 10000000L, string.Empty);
				}
				SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UpdateNotificationAlert);
			}
		}
	}

	private void HideButtons()
	{
		// Called through Invoke 0.3 s after a spin starts; a failed server call cancels it so the
		// buttons stay.
		resetButtonSprite.gameObject.SetActive(false);
		spinButtonSprite.gameObject.SetActive(false);
	}
	public void OnSpinButtonClicked()
	{
		// The timer and grey look are cleared even if a spin is already running; only the spin
		// itself is guarded by isSpinning.
		StopCoroutine("TimerOn");
		
		markerSprite.color = Color.white;
		boardSprite.color = Color.white;
		spinButtonSprite.color = Color.white;
		spinButtonLabel.color = Color.white;
		
		labelTime.gameObject.SetActive(false);

        if (this.adsButton != null)
            this.adsButton.gameObject.SetActive(false);
		
		if(!isSpinning)
		{
			if (Utility.IS_CANVAS_VERSION) {
				LoadingPanel.Show();
				LoadingPanel.Status(Localization.Get("loading"));
				
				// networkReturn must be false before Roulette starts, or SpinBoard would skip its
				// waiting loop.
				networkReturn = false;
				Roulette();

				// The board is already turning while the request is pending; the callback sets
				// networkReturn, which lets SpinBoard stop.
				SceneSingleton<NetworkHandler>.Instance.getRouletteItem((NetworkResult t) =>
					{
						LoadingPanel.Hide();
						if(NetworkHandlerCallback.onGetRouletteItem(t))
						{
							// Set before parsing so the board stops even if the reply has no data.
							networkReturn = true;								
							Dictionary<string, object> data = t.data;
							if(data == null)
								return;
							
							Dictionary<string, object> displaydata = data["rouletteItem"] as Dictionary<string, object>;

							if(displaydata.ContainsKey("index"))
							{						
								// The index picks the table entry and so the stop angle, while
								// displayitemvalue gives the amount shown and granted.
								int index = System.Convert.ToInt32(displaydata["index"]);
								string item = GetItem(index);
								this.targetRotation = GetBoardRotation(item);
							
								Debug.Log(string.Format("index : {0}, item : {1}, targetRotation : {2}", index, item, this.targetRotation));
							
								int displayItemValue = System.Convert.ToInt32(displaydata["displayitemvalue"]);
								
								// The reward type comes from the item key, checked for "coins",
								// "heart" and "gem" in that order; a key matching none leaves
								// rewardData as it was.
								if(item.Contains("coins"))
								{
									this.rewardData.SetRewardData(RoulleteRewardData.ERouletteRewardType.Coin, displayItemValue);
								}
								else if(item.Contains("heart"))
								{
									this.rewardData.SetRewardData(RoulleteRewardData.ERouletteRewardType.Live, displayItemValue);
								}
								else if(item.Contains("gem"))
								{					
									this.rewardData.SetRewardData(RoulleteRewardData.ERouletteRewardType.Gem, displayItemValue);
								}
								
								//completer achievement
								Singleton<AchievementExManager>.Instance.AddValue(AchievementExManager.ACHIV_CATEGORY_ROULETTE, 1);

								SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.RoulettePanel_Roulette_Start);
							}						
							else
							{
								Debug.LogError("parseObject not cotains [index]");
							}						
							
							// profile
							Dictionary<string, object> profile = data["profile"] as Dictionary<string, object>;
							// The returned profile sets the coin and gem balances directly.
							if(profile != null)
							{
								UserDataManager.Instance.Coin = System.Convert.ToInt32(profile["coin"]);
								UserDataManager.Instance.Gem = System.Convert.ToInt32(profile["gem"]);
							}
						}
						else
						{
							// On failure the spin is stopped mid-loop and the panel is unlocked
							// so the close, OK and reset buttons work again.
							networkReturn = true;
							StopCoroutine("SpinBoard");
							SoundManager.StopMapSceneSound(EMapSceneSound.Roulette_Spin);
							isSpinning = false;
							CancelInvoke("HideButtons");
							StopCoroutine("TimerOn");
							StartCoroutine("TimerOn");
						}
					});
			} else {
				networkReturn = false;
				Roulette();
				// Without a server, the result is drawn locally after a short delay while the
				// board spins.
				StartCoroutine("GetRouletteItemAtLocal");
			}

			Invoke("HideButtons", 0.3f);
		}
	}

	public void OnResetButtonClicked()
	{
		// A running spin blocks reset so the result in progress is not replaced.
		if(isSpinning)
			return;

		if (Utility.IS_CANVAS_VERSION) {
			LoadingPanel.Show();
			LoadingPanel.Status(Localization.Get("loading"));

			SceneSingleton<NetworkHandler>.Instance.resetRoulette((NetworkResult t) =>
				{						
					LoadingPanel.Hide();
					if(NetworkHandlerCallback.onResetRoulette(t))
					{
						// Clearing lastRouletteTime and using the item is done before
						// OnSpinButtonClicked, which then starts a new spin.
						UserDataManager.Instance.lastRouletteTime = -1;
						SceneSingleton<ItemManager>.Instance.UseEtcGameItem(EItemUID.Etc_ResetRoulette);
						OnSpinButtonClicked();
					}
				});
		} else {
			UserDataManager.Instance.lastRouletteTime = -1;
			SceneSingleton<ItemManager>.Instance.UseEtcGameItem(EItemUID.Etc_ResetRoulette);
			OnSpinButtonClicked();
		}
	}

	public void OnCloseButtonClicked()
	{		
		if(isSpinning)
			return;

        // A close resets the claim flag so a later OK is accepted.
        okButtonClicked = false;
		SetActiveWithAnimation(spinBoard, false);
		// The panel is deactivated only after both the board and the popup have become inactive.
		StartCoroutine(WaitAnimationAndDisable());
	}
	
	public void OnOkButtonClicked()
	{
		if(isSpinning)
			return;
		
		// A second press before the next spin is ignored, so a reward is applied once; SpinBoard
		// and close clear this flag.
		if(okButtonClicked)
			return;
		
		okButtonClicked = true;
		SetActiveWithAnimation(collectPopup, false);
		SetActiveWithAnimation(spinBoard, true);
		StopCoroutine("TimerOn");
		StartCoroutine("TimerOn");
		
		if (Utility.IS_CANVAS_VERSION) {
			// In the canvas build a message is also added and the alert refreshed before the
			// reward is applied.
			SceneSingleton<MessageBoxManager>.Instance.AddMessage(MessageData.EMessageType.MT_RECV_MASTER_GIFT, "dummy", "user_id", "user_name", "user_photo", 0, string.Empty);	
			
			SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.UpdateNotificationAlert);
			
			// rewaed
			if(rewardData != null)
			{
				ProcessReward(rewardData, itemSprite.transform.position);
			}
		} else {
			if (rewardData != null) {
				ProcessReward(rewardData, itemSprite.transform.position);
			}
		}
	}

	private System.Collections.IEnumerator TimerOn()
	{
		ServerTimeManager pstManager = Singleton<ServerTimeManager>.Instance;
		UserDataManager udManager = UserDataManager.Instance;
		if(Config.IS_TEST_MODE)
			UserDataManager.Instance.lastRouletteTime = 0;
		
		// Only a positive lastRouletteTime starts the cooldown; -1 after a reset and 0 after an ad
		// or in test mode mean a spin is ready.
		if(UserDataManager.Instance.lastRouletteTime > 0)
		{
            TimerOnOff(true);

			while(true)
			{		                
				// Both values are seconds, so with the default 2 hours (7,200 s) and 1,800 s
				// elapsed, 5,400 s remain.
				double spanTime = pstManager.serverTime - udManager.lastRouletteTime;
				
                double remainTime = (ROULETTE_COOL_TIME * 60 * 60) - spanTime;
                if (remainTime < 0)
                {
                    // Once the cooldown has passed, the panel unlocks and the coroutine ends.
                    TimerOnOff(false);
                    prevRemainTime = -1;
                    yield break;  
                }

                if (prevRemainTime != remainTime)
                {
                    // 3,725.4 s gives h 1, m (125.4 / 60) 2 and s 5, so the label reads
                    // "01:02:05".
                    int h = (int)(remainTime / 3600.0d);

                    int m = (int)((remainTime % 3600) / 60.0d);

                    int s = (int)(remainTime % 60.0d);

                    labelTime.text = string.Format("{0:00}:{1:00}:{2:00}", h, m, s);
                    prevRemainTime = remainTime;
                }				

				// Checked once per frame, so the label changes as server time advances.
				yield return null;
			}		
		}
		else
		{
			TimerOnOff(false);		
		}
	}

	private System.Collections.IEnumerator WaitAnimationAndDisable()
	{
		while(true)
		{
			// Waits each frame until both animated children have finished their closing
			// animations.
			if(this.spinBoard.activeSelf || this.collectPopup.activeSelf)
			{
				yield return null;
			}
			else
			{
				this.gameObject.SetActive(false);
				break;
			}			
		}
	}

	private System.Collections.IEnumerator DisableAnimationCoroutine(object obj)
	{
		GameObject go = obj as GameObject;
		Animator animator = go.GetComponent<Animator>();
		animator.Play("disabled_anim");

		while(true)
		{
			// The object is deactivated only when the animator reaches the "disabled_finish"
			// state.
			if(animator.GetCurrentAnimatorStateInfo(0).IsName("disabled_finish"))
			{
				go.SetActive(false);
				break;
			}
			yield return null;
		}
	}
    
	private System.Collections.IEnumerator SpinBoard()
	{
		SoundManager.PlayMapSceneSound(EMapSceneSound.Roulette_Spin, true);
		float accumTime = 0;
		float boardSpeed = maxBoardSpeed;
		// isSpinning is set here, when the coroutine starts, and cleared only at its end, after
		// the popup opens.
		isSpinning = true;
		this.okButtonClicked = false;
		float lastDistance = 360;
		float distance = 360;
		float rotateTime = 0.5f;
		
		// Each pass starts a 0 to -360 degree turn over 0.5 s and waits for it, so the board keeps
		// turning until a result arrives.
		while(!networkReturn)
		{
			StartCoroutine(localRotateFunc.GetFunctionName(), TransformData<float>.Init(0.0f, -360.0f, rotateTime, board.gameObject));
			yield return new WaitForSeconds(rotateTime);
		}
		
		// The last free turn keeps the same speed of 360 degrees per 0.5 s: a target of 90 gives
		// -270 degrees over 0.375 s.
		float deTargetRotation = targetRotation - 360.0f;
		float freeRotateTime = rotateTime * deTargetRotation/-360;
		StartCoroutine(localRotateFunc.GetFunctionName(), TransformData<float>.Init(0.0f, deTargetRotation, freeRotateTime, board.gameObject));
		yield return new WaitForSeconds(freeRotateTime);
		
		float stopTime = 3f;		
		float soundTime = 2f;		
		// A final eased turn of two more circles, -720 degrees over 3 s, ends at targetRotation -
		// 1080, which is the same angle as targetRotation.
		StartCoroutine(localRotateFunc.GetFunctionName(), TransformData<float>.Init(deTargetRotation, deTargetRotation - 360.0f*2, stopTime, board.gameObject, TransformMethod.EaseOut));
		// The spin sound stops after 2 s, the turn ends 1 s later, and the popup opens after a
		// further 2 s pause.
		yield return new WaitForSeconds(soundTime);			
		SoundManager.StopMapSceneSound(EMapSceneSound.Roulette_Spin);
		
		yield return new WaitForSeconds(stopTime - soundTime);
		
		yield return new WaitForSeconds(2f);
		
		OpenCollectPopup();
		isSpinning = false;		
	}
	
	private IEnumerator GetRouletteItemAtLocal()
	{			
		// The delay lets the board turn a few circles before the local result is set.
		yield return new WaitForSeconds(2f);		
	
		string item = GetItem();
		targetRotation = GetBoardRotation(item);

		int displayItemValue = 0;
		if(item.Contains("coins"))
		{
			// The amount is the number in front of the keyword, so "100coins" gives 100; the text
			// before the keyword must be an integer or the conversion throws.
			int index = item.IndexOf("coins");
			string tempStr = item.Substring(0, index);
			displayItemValue = System.Convert.ToInt32(tempStr);
			
			this.rewardData.SetRewardData(RoulleteRewardData.ERouletteRewardType.Coin, displayItemValue);
		}
		else if(item.Contains("heart"))
		{
			int index = item.IndexOf("heart");
			string tempStr = item.Substring(0, index);
			displayItemValue = System.Convert.ToInt32(tempStr);
			
			this.rewardData.SetRewardData(RoulleteRewardData.ERouletteRewardType.Live, displayItemValue);
		}
		else if(item.Contains("gem"))
		{
			int index = item.IndexOf("gem");
			string tempStr = item.Substring(0, index);
			displayItemValue = System.Convert.ToInt32(tempStr);
			
			this.rewardData.SetRewardData(RoulleteRewardData.ERouletteRewardType.Gem, displayItemValue);
		}
		
		// Setting networkReturn lets SpinBoard leave its loop and turn onto targetRotation.
		networkReturn = true;
		
		// The spin time is stored as seconds counted from DateTime's tick origin in local time.
		TimeSpan ts = new TimeSpan(DateTime.Now.Ticks);
		double ms = ts.TotalMilliseconds;
		UserDataManager.Instance.lastRouletteTime = (ms / 1000);
		
		//completer achievement
		Singleton<AchievementExManager>.Instance.AddValue(AchievementExManager.ACHIV_CATEGORY_ROULETTE, 1);

		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.RoulettePanel_Roulette_Start);
	}

    private void On_AdsManager_Ads_WatchFinished(Notification notification)
    {
        var result = (EAdsResult)notification.userInfo["result"];
        var zoneId = (string)notification.userInfo["zoneId"];
        var watchCountDict = (Dictionary<string, int>)notification.userInfo["watchCountDict"];

        // Only a finished ad for the "SpinTheWheelVideo" zone clears the cooldown; other zones and
        // results are ignored.
        if (zoneId == "SpinTheWheelVideo")
        {
            if (result == EAdsResult.Finished)
            {
                // Zero counts as "no cooldown" in TimerOn, so the restarted timer unlocks the
                // board right away.
                UserDataManager.Instance.lastRouletteTime = 0;
                StopCoroutine("TimerOn");
                StartCoroutine("TimerOn");
            }
        }
    }
}
