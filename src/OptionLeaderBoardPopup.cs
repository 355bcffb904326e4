/*
 * Builds a leaderboard popup. InitPopup picks the Google or Amazon icon and localized text by
 * Android platform type, fills the list 0.1 s later, and subscribes to Facebook and buddy-list
 * notifications. InitItem sorts the buddy manager's list by score and adds a ranked cell for each
 * buddy, skipping other players' Facebook entries when not logged in. A disconnect or buddy-list
 * update clears the grid and rebuilds it, and OnDestroy unsubscribes.
 */
using UnityEngine;

public class OptionLeaderBoardPopup : PopupNormalBig {
	public UIGrid grid;
	public GameObject rankItem;
    public UISprite spriteGameCenter;
    public UILabel labelGameCenter;
	public GameObject facebookNativeAds;
	public GameObject facebookLoginObject;
	
	protected override void InitPopup() {
		base.InitPopup();
        // Both branches below replace this default text.
        string messageString = "Google Play and Facebook\nFriends appear when\nyou're logged into the services";

        if (SocialPlatformManager.androidPlatformType == AndroidPlatformType.PlayGames) {
            spriteGameCenter.spriteName = "icon_google";
            messageString = Localization.Get("leaderboard_popup_desc_google");

            if (labelGameCenter != null) labelGameCenter.text = messageString;
        } else {
            spriteGameCenter.spriteName = "icon_amazon";
            messageString = Localization.Get("leaderboard_popup_desc_amazon");

            if (labelGameCenter != null) labelGameCenter.text = messageString;
        }

        // InitItem runs by name after 0.1 s, not during InitPopup itself.
        Invoke("InitItem", 0.1f);
		
		SceneSingleton<NotificationCenter>.Instance.AddObserver(new NotificationCenter.Observer(OnFacebookConnected), Message.FacebookConnected, null); 
		SceneSingleton<NotificationCenter>.Instance.AddObserver(new NotificationCenter.Observer(OnFacebookDisconnected), Message.FacebookDisconnected, null); 
		SceneSingleton<NotificationCenter>.Instance.AddObserver(new NotificationCenter.Observer(OnBuddyListUpdated), Message.BuddyListUpdated, null); 
	}

	void OnDestroy() {
		if(SceneSingleton<NotificationCenter>.Instance != null) {
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver (new NotificationCenter.Observer (OnFacebookConnected));
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver (new NotificationCenter.Observer (OnFacebookDisconnected));
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver (new NotificationCenter.Observer (OnBuddyListUpdated));
		}
	}

	public void okButtonClicked() {
		MoveOut(true);
	}
	
	public void closeButtonClicked() {
		MoveOut(true);
	}
	
	private void InitItem() {
		if (grid == null)
		{
			CGLog.Warning("grid object is not assign.");
			return;
		}
		
		Debug.Log("BuddyManager buddy count is" + SceneSingleton<BuddyManager>.Instance.BuddyCount);
		
		//update.
		Buddy myInfo = SceneSingleton<BuddyManager>.Instance.Me();
		if (myInfo != null) {
			// Copies the current star total into the player's own entry before sorting, so the
			// score sort sees the latest value.
			myInfo.total_star_count = UserDataManager.Instance.TotalStarCount;
		}

		if( !Utility.IsAmazonDevice && this.facebookNativeAds != null ) {
			// Reparenting the ad into the grid lets grid.Reposition place it among the rank cells.
			facebookNativeAds.transform.parent = this.grid.transform;
			facebookNativeAds.SetActive( false );		
			facebookNativeAds.SetActive( true );
		}

		if( !FacebookManager.Instance.IsLogin() ) {
			facebookLoginObject.SetActive( true );
		}
		
		SceneSingleton<BuddyManager>.Instance.Sort(BuddyManager.SortType.Type_Score);
		
		
		// Only shown entries take a number, so skipped buddies leave no gaps in the ranks.
		int number = 1;
		for (int i=0; i<SceneSingleton<BuddyManager>.Instance.BuddyCount; i++)
		{
			Buddy buddy = SceneSingleton<BuddyManager>.Instance.GetBuddy(i);

			if( !FacebookManager.Instance.IsLogin() && buddy.buddy_type == Buddy.BuddyType.TYPE_FACEBOOK && buddy.isMe == false ) {
				continue;
			}

			GameObject go = GameObject.Instantiate(rankItem, new Vector3(0, 0, 1), Quaternion.identity) as GameObject;
			go.transform.parent = grid.transform;
			go.transform.position		= new Vector3(0, 0, 0);
			// Setting a parent keeps world scale, so local scale is reset to 1 afterwards.
			go.transform.localScale	= new Vector3(1, 1, 1);
			RankItemCell item	= go.GetComponent<RankItemCell>();
			
			int innerScore = buddy.total_star_count;
			if (buddy.isMe)
				innerScore = UserDataManager.Instance.TotalStarCount;
						
			item.initItem(number++, buddy.photo_texture, buddy.photo_url, buddy.name, buddy.total_star_count, buddy.id);
		}
		
		grid.Reposition();
	}
	
	protected void OnFacebookConnected(Notification notification) {
		
		bool result = (bool)notification.userInfo["result"];
		if (result == true) 
		{
		}
	}
	
	protected void OnFacebookDisconnected(Notification notification) {
		
		// Every grid child is removed and destroyed before InitItem rebuilds, so rows do not pile
		// up.
		foreach (Transform t in grid.GetChildList ()) {
			grid.RemoveChild (t);
			NGUITools.Destroy(t.gameObject);
		}
		
		InitItem();
	}
	
	protected void OnBuddyListUpdated(Notification notification) {
		
		foreach (Transform t in grid.GetChildList ()) {
			grid.RemoveChild (t);
			NGUITools.Destroy(t.gameObject);
		}
		
		InitItem();
	}

	public void gameCenterButtonClicked() {
		Singleton<SocialPlatformManager>.Instance.ShowLeaderboardUI();
	}
}
