/*
 * Game scene popup manager that adds follow-up messages when the buy-more-chance popups close. If
 * an item was bought, it posts a continue message carrying the item data; if not, it posts a
 * cancel message.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameScenePopupManager : PopupManager
{
    /// <summary>
    /// Runs FindObjectOfType on every access, because nothing is cached.
    /// </summary>
    public static GameScenePopupManager sharedManager
    {
        get
        {
            return FindObjectOfType (typeof(GameScenePopupManager)) as GameScenePopupManager;
        }
    }

    protected override void PopupDestroyed(PopupBase _popup)
    {
        // The base handling runs first, then the messages are posted.
        base.PopupDestroyed (_popup);

        if (_popup.GetType() == typeof(GameStartPopup))
        {
        }
        else if (_popup.GetType() == typeof(StageRankPopup))
        {
        }
        else if (_popup.GetType() == typeof(BuyMoreChancePopup)
			|| _popup.GetType() == typeof(StarStageBuyMoreChancePopup))
		{
			BuyMoreChancePopup buyMoreChancePopup = _popup.GetComponent<BuyMoreChancePopup>();
			if(buyMoreChancePopup.isItemBought)
			{
				Dictionary<string, object> dict = new Dictionary<string, object>();
				// The bought item's data goes under the "etcItemType" key for the continue
				// handler.
				dict.Add("etcItemType", buyMoreChancePopup.itemEtcData);
				
				SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.PopupAction_Continue_BuyMoreChancePopup, dict, 0.00001f);
			}
			else
			{
				SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.PopupAction_Cancel_BuyMoreChancePopup);
			}
		}
    }
}
