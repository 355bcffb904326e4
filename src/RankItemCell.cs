/*
 * Fills one leaderboard row with rank, name, score and photo, and manages the send-heart button
 * for other players. The player's own row gets a highlight colour and hidden send buttons; for
 * others the button state comes from the buddy's last send time on a 30-minute cooldown. Clicking
 * send opens a Facebook app request to the row's id; when it succeeds, the recipients are passed
 * to the server as heart mail, and the button state is refreshed after the server confirms.
 */
using UnityEngine;

public class RankItemCell : MonoBehaviour {
    public UILabel labelRank;
    public UILabel labelName;
    public UILabel labelScore;
    public UIBasicSprite texturePhoto;
    public GameObject objectSendButton;
    public GameObject objectSendButtonOff;
    public UILabel labelRemainTime;
    public UISprite spriteBg;
    string id;

	void Start () {
		
	}
	
	void Update () {
		
	}

	public void initItem(int _rank, Texture2D _photo_texture, string _photo_url, string _name, int _score, string _id)
	{
        // Comparing the row id to the current player's id decides both the highlight colour and
        // whether UpdateSendHeartButton runs at the end.
        if (_id.Equals(SceneSingleton<BuddyManager>.Instance.Me().id))
        {
            if (objectSendButton != null)
                objectSendButton.SetActive(false);
            if (objectSendButtonOff != null)
                objectSendButtonOff.gameObject.SetActive(false);

            spriteBg.color = new Color(1.0f, 0.9411765f, 0.5137255f, 1.0f);
        }
        else
        {
            spriteBg.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }

        id = _id;
		labelRank.text = _rank.ToString() + ".";
		labelName.text = _name;
		labelScore.text = _score.ToString();

		// A supplied texture wins; otherwise the photo URL is fetched through the cache and
		// applied in onDownloadImage, and an empty URL leaves the photo unchanged.
		if( _photo_texture != null )
		{
			Utility.SafeSetTexture(ref texturePhoto, _photo_texture);
		}
		else
		{
			if( !_photo_url.Equals(string.Empty) )
			{			
				// for Download Image !!		
				SceneSingleton<WebTextureCacheManager>.Instance.GetTexture(_photo_url, onDownloadImage);
			}
		}

        if (!_id.Equals(SceneSingleton<BuddyManager>.Instance.Me().id))
            UpdateSendHeartButton();
	}

	protected void onDownloadImage(Texture2D texture)
	{
		if( texture != null )
		{
			Utility.SafeSetTexture(ref texturePhoto, texture);
		}
	}

	// send heart button clicked !!!
	public void SendHeartButtonClicked()
	{
		Debug.Log("SendHeart Requset to [" + id + ":" + labelName.text + "]");
        string message;
        message = Localization.Get("fb_request_send_title");
        string desc = Localization.Get("fb_request_send_desc");
        // The id is split on commas, so one row id can hold several recipient ids.
        string[] to = id.Split(',');

        Facebook.Unity.FB.AppRequest(
           message: desc,
           to: to,
           filters: null,
           excludeIds: null,
           maxRecipients: null,
           data: string.Empty,
           title: message,
           callback: FacebookAppRequsetCallback
           );
	}

    protected void FacebookAppRequsetCallback(Facebook.Unity.IAppRequestResult result) {
        string data;
        if (!string.IsNullOrEmpty(result.Error))
        {
            data = "Error Response:\n" + result.Error;
        }
        else if (!result.Cancelled)
        {
            data = "Success Response:\n" + result.RawResult;

            System.Collections.Generic.List<string> _FacebookIdList = new System.Collections.Generic.List<string>();
            // Recipient ids are de-duplicated, and mail is only sent when at least one remains;
            // the loading panel shown here is hidden again in handleParseSendMail.
            foreach (string id in result.To)
            {
                Debug.Log("to ::::" + id);
                if (!_FacebookIdList.Contains(id))
                    _FacebookIdList.Add(id);
            }
            if (_FacebookIdList.Count > 0)
            {
                LoadingPanel.Show();
                LoadingPanel.Status(Localization.Get("loading"));
                SceneSingleton<NetworkHandler>.Instance.sendMail(_FacebookIdList, MessageData.EMessageType.MT_RECV_HEART, -1, handleParseSendMail);
            }
        }
        else
        {
            data = "Empty Response\n";
        }
    }

	void handleParseSendMail(NetworkResult t)
	{
		bool result = false;
		result = NetworkHandlerCallback.onSendMail(t);

		if (result) {
			Debug.Log("[PARSE] success SendMail");
		    UpdateSendHeartButton();
		} else {
			Debug.Log("[PARSE] error SendMail");
		}
		
		// Hidden on both success and failure, closing the panel opened before sendMail.
		LoadingPanel.Hide();
	}


    void UpdateSendHeartButton()
    {
        if( objectSendButton != null && objectSendButtonOff != null )
        {
            Buddy tFindBuddy = SceneSingleton<BuddyManager>.Instance.FindBuddy(id);

            if( tFindBuddy != null )
            {
                double tTimeDifference = Singleton<ServerTimeManager>.Instance.serverTime - tFindBuddy.last_send_dt;
                // Remaining cooldown is 1800 s minus the seconds since the last send; the button
                // becomes clickable only once that goes negative.
                double tRemainSec = (30 * 60) - tTimeDifference;

                if( tRemainSec < 0 )
                {
                    objectSendButton.gameObject.SetActive(true);
                    objectSendButtonOff.gameObject.SetActive(false);
                }
                else
                {
                    objectSendButton.gameObject.SetActive(false);
                    objectSendButtonOff.gameObject.SetActive(true);

                    double tRemainHour = tRemainSec / 3600;
                    // Minutes are truncated, not rounded up: 90 s left gives 1 min, and anything
                    // under 60 s would give 0, which is forced to show 1 min.
                    double tRemainMin = (tRemainSec / 60) % 60;
                    int tRemainHourCeil = (int)tRemainHour;
                    int tRemainMinCeil = (int)tRemainMin;
                    if (tRemainHourCeil == 0 && tRemainMinCeil == 0)
                        tRemainMinCeil = 1;

                    string tRemainTimeStr = string.Format(@"{0} min", tRemainMinCeil);

                    labelRemainTime.text = tRemainTimeStr;
                }
            }
        }
    }
}
