/*
 * Fills a reward popup from an OnMapRewardData: stamina and money show their reward sprite, item
 * and other types keep the current sprite dimmed to alpha 0.1, and the value label reads "x"
 * followed by the amount.
 */
using UnityEngine;

public class RewardPopup : UpperDefaultPopup
{
    public UILabel descLabel;
    public UILabel valueLabel;

    public UISprite rewardItemSprite;

    public void setRewardData(OnMapRewardData _data)
    {
        string spriteName = string.Empty;
        switch(_data.type)
        {
            case EOnMapRewardType.Stamina:
            {
                spriteName = "reward_stemina";
            }
            break;

            case EOnMapRewardType.Money:
            {
                spriteName = "reward_coin";
            }
            break;

            case EOnMapRewardType.Item_BeforeGame:
            case EOnMapRewardType.Item_InGame:
            {
                rewardItemSprite.alpha = 0.1f;
            }
            break;

            default:
            {
                rewardItemSprite.alpha = 0.1f;
            }
            break;
        }

        // messageName is set to "rewardPopupClosed" for the inherited popup handling.
        this.messageName = "rewardPopupClosed";
        if (spriteName.Equals(string.Empty) == false) { rewardItemSprite.spriteName = spriteName; }
        valueLabel.text = "x " + _data.rewardValue.ToString();
    }
}
