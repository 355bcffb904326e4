/*
 * A popup offering to buy a character's active skill right away. The price entry comes from the
 * BuyCharacterSkillNow item list, indexed by characterSkillBuyCount and clamped into range, so
 * each purchase moves to the next entry until the last. InitPopup shows that entry's currency and
 * price, and SetRawCharacterData fills in the skill name, image and description. The charge button
 * buys through the server on the canvas build or deducts money locally otherwise. On success it
 * increments the count, closes, and notifies Character_Skill_Buy_Completed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BuyCharacterSkillPopup : PopupNormalBig
{
	public UILabel labelSkillName;
	public UISprite spriteSkillImage;
	public UILabel labelSkillDescription;
	public UISprite spriteCurrencyType;
	public UILabel labelSkillPrice;

    private RawCharacterData mRawCharacterData;

	override protected void InitPopup()
	{
        base.InitPopup();
        {
            List<ItemMetaData> itemMetaDatas = Singleton<GameDataManager>.Instance.GetAllEtcItemDatas(EAfterItemType.BuyCharacterSkillNow);

            // If there are no items, the method returns and leaves the currency and price as the
            // prefab has them.
            if (itemMetaDatas == null || itemMetaDatas.Count <= 0)
            {
                return;
            }

            // Clamping example: with 3 items, a count of 5 gives index 2 and a count of -1 gives
            // index 0.
            int index = GameStatusManager.Instance.characterSkillBuyCount;
            if (index > itemMetaDatas.Count - 1)
            {
                index = itemMetaDatas.Count - 1;
            }

            if (index < 0)
            {
                index = 0;
            }

            ItemMetaData itemMetaData = itemMetaDatas[index];
            if (itemMetaData.CurrencyType == ECurrencyType.Coin)
            {
                spriteCurrencyType.spriteName = "ui_coin";
            }
            else
            {
                spriteCurrencyType.spriteName = "ui_diamond";
            }

            labelSkillPrice.text = itemMetaData.Price.ToString();
        }
    }

    public void SetRawCharacterData(RawCharacterData rawCharacterData)
    {
        mRawCharacterData = rawCharacterData;

        string skillName = CharacterManager.GetSkillName(rawCharacterData.activeSkillData);
        labelSkillName.text = Localization.Get(skillName);

        string spriteName = CharacterManager.GetSkillSpriteName(rawCharacterData);
        spriteSkillImage.spriteName = spriteName;

        string SkillDescription = CharacterManager.GetSkillDescription(rawCharacterData.activeSkillData);
        labelSkillDescription.text = Localization.Get(SkillDescription);
    }

    public void OnChargeSkillButtonClicked()
    {
        // Repeats the lookup and clamp from InitPopup, so the charged entry matches the displayed
        // price as long as the count is unchanged.
        List<ItemMetaData> itemMetaDatas = Singleton<GameDataManager>.Instance.GetAllEtcItemDatas(EAfterItemType.BuyCharacterSkillNow);

        if (itemMetaDatas == null || itemMetaDatas.Count <= 0)
        {
            return;
        }

        int index = GameStatusManager.Instance.characterSkillBuyCount;
        if (index > itemMetaDatas.Count - 1)
        {
            index = itemMetaDatas.Count - 1;
        }

        if (index < 0)
        {
            index = 0;
        }
        
        ItemMetaData itemMetaData = itemMetaDatas[index];
        if (Utility.IS_CANVAS_VERSION)
        {
            // Checks the balance before sending; the purchase then succeeds only if the server
            // callback reports success.
            if (UserDataManager.Instance.CanUseMoney(itemMetaData.CurrencyType, itemMetaData.Price) == true)
            {
                LoadingPanel.Show();
                LoadingPanel.Status(Localization.Get("loading"));
                SceneSingleton<NetworkHandler>.Instance.buyItem(EItemCategory.AfterGame, itemMetaData.Index, false, (NetworkResult result) =>
                {
                    LoadingPanel.Hide();
                    if (NetworkHandlerCallback.onBuyItem(result))
                    {
                        SoundManager.PlayCoinSound();
                        GameStatusManager.Instance.characterSkillBuyCount += 1;
                        MoveOut(true);
                        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Character_Skill_Buy_Completed);
                    }
                });
            }
            else
            {
                // Gem shortfalls post Out_Of_Gem, and any other currency posts Out_Of_Coin.
                if(itemMetaData.CurrencyType == ECurrencyType.Gem)
                {
                    SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Gem);
                }
                else
                {
                    SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Coin);
                }
            }
        }
        else
        {
            // Deducts by adding the negative price. A false result is treated as insufficient
            // funds.
            if (UserDataManager.Instance.AddMoney(itemMetaData.CurrencyType, -itemMetaData.Price, ELogPlace.Item) == false)
            {
                if (itemMetaData.CurrencyType == ECurrencyType.Gem)
                {
                    SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Gem);
                }
                else
                {
                    SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Coin);
                }
            }
            else
            {
                // Incremented before closing, so the next time this popup opens it uses the next
                // price entry.
                GameStatusManager.Instance.characterSkillBuyCount += 1;
                SoundManager.PlayCoinSound();
                MoveOut(true);
                SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Character_Skill_Buy_Completed);

                // When logged in to Facebook, the new gem, coin and token balances are sent to the
                // server. The result only goes to the callback.
                if (FacebookManager.Instance.IsLogin())
                {
                    SceneSingleton<NetworkHandler>.Instance.updatePropertyForMobile(FacebookManager.Instance.fb_id, UserDataManager.Instance.Gem, UserDataManager.Instance.Coin, UserDataManager.Instance.Token, (NetworkResult t) => { NetworkHandlerCallback.onUpdatePropertyForMobile(t); });
                }
            }

        }
    }

    public void OnCloseButtonClicked()
    {
        MoveOut(true);
    }
}
