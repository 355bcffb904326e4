/*
 * Opens the map scene's popups in response to NotificationCenter messages. Awake registers one
 * handler per message, and OnDestroy removes them by delegate. Each handler clones a prefab under
 * popupParentObject with NGUITools.AddChild, puts it on the "Default" layer, and usually records
 * its component in currentAppearedPopup. Update clears that field once the popup's GameObject is
 * deactivated. The out-of-life, out-of-gem and out-of-coin handlers read the field to decide
 * whether to reuse an open GeneralShopPopup or to queue the current popup with PopupManager before
 * opening a new shop.
 */
using UnityEngine;

public class MapScenePopupUIManager : SceneSingleton<MapScenePopupUIManager>
{
    #region 프로퍼티
    
    /// <summary>
    /// Most handlers overwrite this with the component of the popup they just created, so it can
    /// become null if GetComponent finds nothing. Update sets it back to null when that popup's
    /// GameObject goes inactive, and the three out-of-resource handlers branch on its runtime type.
    /// </summary>
    public PopupBase currentAppearedPopup;

    /// <summary>
    /// Parent for every instance created here; NGUITools.AddChild clones the given prefab as a
    /// child of this object.
    /// </summary>
    public GameObject popupParentObject;

    public GameObject buyCompletePopupSample;
    /// <summary>
    /// Holds only the most recent clone made by On_Item_Buy_Completed; each purchase overwrites it,
    /// and On_PopupAction_Closed_BuyCompletePopup destroys whatever it points to.
    /// </summary>
    private BuyCompletePopup buyCompletePopup;

    /// <summary>
    /// Template that On_Item_Button_Clicked_Not_Have_Item clones at most once while
    /// itemBuyComponent is still null.
    /// </summary>
    public ItemBuyComponent itemBuyComponentSample;
    /// <summary>
    /// Cached clone of itemBuyComponentSample, reused for every later item click so there is a
    /// single buy component per scene instance.
    /// </summary>
    private ItemBuyComponent itemBuyComponent;

    public CharacterSelectPopup characterSelectPopupSample;

    public CharacterCollectPopup characterCollectPopupSample;

    public CharacterUpgradePopup characterUpgradePopupSample;

    public DailyBonusPopup dailyBonusPopupPrefab;

    public PackageItemEventPopup packageItemEventPopupSample;

    public OptionLeaderBoardPopup leaderboardPopupPrefab;

    public AchievementMissionPopup achievementMissionPopupPrefab;

    public GeneralShopPopup generalShopPopupPrefab;

    public OptionPopup optionPopupPrefab;

    public MiniMapPopup miniMapPopuplPrefab;

    public TicketBuyPopup ticketBuyPopupPrefab;

    public LastTicketPopup lastTicketPopupPrefab;

    public InviteFriendsPopup inviteFriendsPopupPrefab;

    public PurchaseEventPopup purchaseEventPopupPrefab;

    public ReviewPopup reviewPopupPrefab;

    public NotiEventPopup notiEventPopupPrefab;

    public FreeLifePopup freeLifePopupPrefab;

    public TokenShopPopup tokenShopPopupPrefab;

    public StarStagePopup starStagePopupPrefab;
    #endregion

    #region 함수
	// Use this for initialization
	void Awake () 
    {
        // Each AddObserver pairs a handler with one message, so posting that message calls the
        // matching method with a Notification whose userInfo some handlers read.
        NotificationCenter notificationCenter = SceneSingleton<NotificationCenter>.Instance;
        notificationCenter.AddObserver(On_PopupAction_Closed_BuyCompletePopup, Message.PopupAction_Closed_BuyCompletePopup);
        notificationCenter.AddObserver(On_Item_Buy_Completed, Message.Item_Buy_Completed);
        notificationCenter.AddObserver(On_Item_Button_Clicked_Not_Have_Item, Message.Item_Button_Clicked_Not_Have_Item);
        notificationCenter.AddObserver(On_Character_Button_Clicked, Message.Character_Button_Clicked);
        notificationCenter.AddObserver(On_Character_Unlocked, Message.Character_Unlocked);
        notificationCenter.AddObserver(On_Character_Upgrade_Button_Clicked, Message.Character_Upgrade_Button_Clicked);
        notificationCenter.AddObserver(On_Out_Of_Life, Message.Out_Of_Life);
        notificationCenter.AddObserver(On_Out_Of_Gem, Message.Out_Of_Gem);
        notificationCenter.AddObserver(On_Out_Of_Coin, Message.Out_Of_Coin);
        notificationCenter.AddObserver(On_Package_Item_Button_Clicked, Message.Package_Item_Button_Clicked);
        notificationCenter.AddObserver(On_Achievement_Button_Clicked, Message.Achievement_Button_Clicked);
        notificationCenter.AddObserver(On_DailyMission_Button_Clicked, Message.DailyMission_Button_Clicked);
        notificationCenter.AddObserver(On_Leaderboard_Button_Clicked, Message.Leaderboard_Button_Clicked);
        notificationCenter.AddObserver(On_StarStage_Button_Clicked, Message.StarStage_Button_Clicked);
        notificationCenter.AddObserver(On_TokenShop_Button_Clicked, Message.TokenShop_Button_Clicked);
        notificationCenter.AddObserver(On_MapOption_Button_Clicked, Message.MapOption_Button_Clicked);
	}
    void Start() 
    {
    }
    //-------------------------------------------------------------------------
    void Update()
    {
        // Checked every frame so that a popup which hides itself by deactivating its GameObject
        // stops counting as the current one. Unity's overloaded null comparison also treats a
        // destroyed popup as null, so the activeSelf access is skipped in that case.
        if (null != currentAppearedPopup && currentAppearedPopup.gameObject.activeSelf == false)
        {
            currentAppearedPopup = null;
        }
    }
    //-------------------------------------------------------
    void OnDestroy()
    {
        // Unity's overloaded null check makes this false when the NotificationCenter object has
        // already been destroyed, so RemoveObserver is not called on a dead instance during
        // teardown.
        if (null != SceneSingleton<NotificationCenter>.Instance)
        {
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_PopupAction_Closed_BuyCompletePopup);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Item_Buy_Completed);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Item_Button_Clicked_Not_Have_Item);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Character_Button_Clicked);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Character_Unlocked);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Character_Upgrade_Button_Clicked);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Out_Of_Life);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Out_Of_Gem);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Out_Of_Coin);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Package_Item_Button_Clicked);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Achievement_Button_Clicked);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_DailyMission_Button_Clicked);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_Leaderboard_Button_Clicked);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_StarStage_Button_Clicked);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(On_TokenShop_Button_Clicked);
        }
    }
    //-------------------------------------------------------------------------
    void On_PopupAction_Closed_BuyCompletePopup(Notification notification)
    {
        // After Destroy, Unity's null comparison will report the field as null, so a repeated
        // close message does nothing.
        if (null != buyCompletePopup)
        {
            GameObject.Destroy(buyCompletePopup.gameObject);
        }
    }
    void On_Item_Buy_Completed(Notification notification)
    {
        // Builds a fresh buy-complete popup for each purchase message, then shows it with
        // localized text.
        string _message;

        //아이템을 샀다.

        GameObject _fbLoginPopup = NGUITools.AddChild(this.popupParentObject, this.buyCompletePopupSample);
        if (null != _fbLoginPopup)
        {
            // NGUITools.SetLayer applies the layer to the clone and its whole child hierarchy, so
            // the popup's widgets are all on the "Default" layer regardless of the prefab's own
            // layer.
            NGUITools.SetLayer(_fbLoginPopup.gameObject, LayerMask.NameToLayer("Default"));

            buyCompletePopup = _fbLoginPopup.GetComponent<BuyCompletePopup>();

            if (null != buyCompletePopup)
            {
                // Looks up the "purchase_completed" key in the Localization table for the current
                // language before passing the text to ShowPopup.
                _message = Localization.Get("purchase_completed");

                buyCompletePopup.ShowPopup(_message);
            }
        }
    }
    void On_Item_Button_Clicked_Not_Have_Item(Notification notification)
    {
        // userInfo must carry the clicked item under "itemType", which is unboxed to EItemUID and
        // later used to fetch the item's metadata.
        EItemUID _itemType = (EItemUID)notification.userInfo["itemType"];

        //홈씬 팝업이 생성되지 않았으면
        if (null == itemBuyComponent)
        {
            // The buy component is created lazily, and only when a GameStartPopup exists in the
            // scene. If none is found, itemBuyComponent stays null and the click only performs the
            // metadata lookup below.
            PopupBase _mainPopup = FindObjectOfType(typeof(GameStartPopup)) as PopupBase;

            if (null != _mainPopup)
            {
                // Assigns mainPopup on the template before cloning, so the clone carries the same
                // reference. The template itself keeps the value afterwards.
                itemBuyComponentSample.mainPopup = _mainPopup;

                GameObject _popup = NGUITools.AddChild(this.popupParentObject, this.itemBuyComponentSample.gameObject);
                if (null != _popup)
                {
                    NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

                    itemBuyComponent = _popup.GetComponent<ItemBuyComponent>();
                }
            }
        }

        // Runs even when no buy component could be created, so GetItemData is called once per
        // click in every case.
        ItemMetaData _itemMetaData = Singleton<GameDataManager>.Instance.GetItemData(_itemType);

        if (null != itemBuyComponent)
        {
            // Reuses the single cached component. Clicking item A and then item B re-targets the
            // same instance from A's data to B's, including its icon sprite name.
            itemBuyComponent.SetItemData(_itemMetaData);

            itemBuyComponent.ItemImageSrc = _itemMetaData.IconSpriteName;
        }
    }
    void On_Character_Button_Clicked(Notification notification)
    {
        GameObject _popup = NGUITools.AddChild(this.popupParentObject, this.characterSelectPopupSample.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            CharacterSelectPopup _popupComponent = _popup.GetComponent<CharacterSelectPopup>();
            if (null != _popupComponent)
            {
            }

            // Assigned even when GetComponent returned null, which would leave
            // currentAppearedPopup null after this click.
            this.currentAppearedPopup = _popupComponent;
        }
    }
    void On_Character_Unlocked(Notification notification)
    {
        // userInfo must carry the unlocked character's index under "characterIndex" as a boxed
        // int.
        int _characterIndex = (int)notification.userInfo["characterIndex"];

        GameObject _popup = NGUITools.AddChild(this.popupParentObject, this.characterCollectPopupSample.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            CharacterCollectPopup _popupComponent = _popup.GetComponent<CharacterCollectPopup>();
            if (null != _popupComponent)
            {
                // Resolves the character record first, then uses its Index to fetch the raw data.
                // The popup receives the notification's index together with that raw data.
                CharacterData _myCharacter = Singleton<CharacterManager>.Instance.GetCharacterData(_characterIndex);

                RawCharacterData _chracterData = Singleton<CharacterManager>.Instance.GetRawCharacterData(_myCharacter.Index);

                _popupComponent.SetRawCharacterData(_characterIndex, _chracterData);
            }

            // The collect popup becomes the current popup, so a following out-of-resource message
            // will queue it rather than reuse it.
            this.currentAppearedPopup = _popupComponent;
        }
    }
    void On_Character_Upgrade_Button_Clicked(Notification notification)
    {
        GameObject _popup = NGUITools.AddChild(this.popupParentObject, this.characterUpgradePopupSample.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            CharacterUpgradePopup _popupComponent = _popup.GetComponent<CharacterUpgradePopup>();
            if (null != _popupComponent)
            {
            }

            this.currentAppearedPopup = _popupComponent;
        }
    }
    /// <summary>
    /// Worked cases for the out-of-life message. If the current popup is a GeneralShopPopup whose
    /// stamina section is active, MoveOut(true) is called on it. If it is a shop showing another
    /// section, ShowLife switches it to the life section. If it is any other popup, that popup is
    /// queued with PopupManager and a new shop is opened on the life section. With no current
    /// popup, a new shop is opened directly.
    /// </summary>
    void On_Out_Of_Life(Notification notification)
    {
        GameObject _popup = null;
        GeneralShopPopup _popupComponent = null;

        //현재 나타나있는 팝업이 있으면
        if (null != this.currentAppearedPopup)
        {
            //현재 나타나있는 팝업이 구매팝업이면
            if (this.currentAppearedPopup is GeneralShopPopup)
            {
                _popupComponent = this.currentAppearedPopup as GeneralShopPopup;

                //이미 라이프상점이 나타나있으면
                if (true == _popupComponent.staminaObject.activeSelf)
                {
                    // The life section is already showing, so this call hands MoveOut(true) to the
                    // existing shop instead of opening a second one.
                    _popupComponent.MoveOut(true);
                }
                else
                {
                    _popupComponent.ShowLife();
                }

                // Returning here means at most one GeneralShopPopup is created per message while a
                // shop is current; the clone path below is reached only without a current shop.
                return;
            }
            else
            {
                // The other popup is not closed here. It is passed to PopupManager's queue, and
                // currentAppearedPopup is replaced by the new shop further down.
                PopupManager.Instance.AddPopupInQueue(this.currentAppearedPopup);
            }
        }

        _popup = NGUITools.AddChild(this.popupParentObject, this.generalShopPopupPrefab.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            _popupComponent = _popup.GetComponent<GeneralShopPopup>();
            if (null != _popupComponent)
            {
                // ShowLife selects the life section of the freshly cloned shop; the gem and coin
                // handlers clone the same prefab and call ShowGem or ShowCoin instead.
                _popupComponent.ShowLife();
            }

            this.currentAppearedPopup = _popupComponent;
        }
    }
    /// <summary>
    /// Same three-way decision as the out-of-life handler, keyed on gemObject and ShowGem. For
    /// example, a shop open on coins is switched to gems, and a shop already on gems is moved out.
    /// </summary>
    void On_Out_Of_Gem(Notification notification)
    {
        GameObject _popup = null;
        GeneralShopPopup _popupComponent = null;

        //현재 나타나있는 팝업이 있으면
        if (null != this.currentAppearedPopup)
        {
            //현재 나타나있는 팝업이 구매팝업이면
            if (this.currentAppearedPopup is GeneralShopPopup)
            {
                _popupComponent = this.currentAppearedPopup as GeneralShopPopup;
                                
                //이미 젬상점이 나타나있으면
                if (true == _popupComponent.gemObject.activeSelf)
                {
                    _popupComponent.MoveOut(true);
                }
                else
                {
                    _popupComponent.ShowGem();
                }

                return;
            }
            else
            {            
                // As in the life case, the non-shop popup is queued rather than closed before a
                // new shop replaces it as current.
                PopupManager.Instance.AddPopupInQueue(this.currentAppearedPopup);
            }
        }

        _popup = NGUITools.AddChild(this.popupParentObject, this.generalShopPopupPrefab.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            _popupComponent = _popup.GetComponent<GeneralShopPopup>();
            if (null != _popupComponent)
            {
                _popupComponent.ShowGem();
            }

            this.currentAppearedPopup = _popupComponent;
        }
    }
    /// <summary>
    /// Same three-way decision, keyed on coinObject and ShowCoin. A character popup that is current
    /// gets queued, and a new shop opens on the coin section.
    /// </summary>
    void On_Out_Of_Coin(Notification notification)
    {
        GameObject _popup = null;
        GeneralShopPopup _popupComponent = null;

        //현재 나타나있는 팝업이 있으면
        if (null != this.currentAppearedPopup)
        {
            //현재 나타나있는 팝업이 구매팝업이면
            if (this.currentAppearedPopup is GeneralShopPopup)
            {
                _popupComponent = this.currentAppearedPopup as GeneralShopPopup;

                //이미 코인상점이 나타나있으면
                if (true == _popupComponent.coinObject.activeSelf)
                {
                    _popupComponent.MoveOut(true);
                }
                else
                {
                    _popupComponent.ShowCoin();
                }

                return;
            }
            else
            {
                // Queues the current non-shop popup so that the coin shop opened below becomes
                // currentAppearedPopup.
                PopupManager.Instance.AddPopupInQueue(this.currentAppearedPopup);
            }
        }

        _popup = NGUITools.AddChild(this.popupParentObject, this.generalShopPopupPrefab.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            _popupComponent = _popup.GetComponent<GeneralShopPopup>();
            if (null != _popupComponent)
            {
                _popupComponent.ShowCoin();
            }

            this.currentAppearedPopup = _popupComponent;
        }
    }
    void On_Package_Item_Button_Clicked(Notification notification)
    {
        // Each click clones a new package popup; no check is made for an instance that is already
        // open.
        GameObject _popup = NGUITools.AddChild(this.popupParentObject, this.packageItemEventPopupSample.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            PackageItemEventPopup _popupComponent = _popup.GetComponent<PackageItemEventPopup>();
            if (null != _popupComponent)
            {
            }

            this.currentAppearedPopup = _popupComponent;
        }
    }
    //-------------------------------------------------------------------------
    void On_Achievement_Button_Clicked(Notification notification)
    {
        // Achievements and daily missions share achievementMissionPopupPrefab. This handler
        // differs from On_DailyMission_Button_Clicked only by calling ShowAchievement.
        GameObject _popup = NGUITools.AddChild(this.popupParentObject, this.achievementMissionPopupPrefab.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            AchievementMissionPopup _popupComponent = _popup.GetComponent<AchievementMissionPopup>();
            if (null != _popupComponent)
            {
                _popupComponent.ShowAchievement();
            }

            this.currentAppearedPopup = _popupComponent;
        }
    }
    //-------------------------------------------------------------------------
    void On_DailyMission_Button_Clicked(Notification noitification)
    {
        // Same prefab as the achievement handler, opened through ShowDailyBonus instead.
        GameObject _popup = NGUITools.AddChild(this.popupParentObject, this.achievementMissionPopupPrefab.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            AchievementMissionPopup _popupComponent = _popup.GetComponent<AchievementMissionPopup>();
            if (null != _popupComponent)
            {
                _popupComponent.ShowDailyBonus();
            }

            this.currentAppearedPopup = _popupComponent;
        }
    }
    //-------------------------------------------------------------------------
    void On_Leaderboard_Button_Clicked(Notification notification)
    {
        // Clones the leaderboard prefab and records it as the current popup.
        GameObject _popup = NGUITools.AddChild(this.popupParentObject, this.leaderboardPopupPrefab.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            OptionLeaderBoardPopup _popupComponent = _popup.GetComponent<OptionLeaderBoardPopup>();
            if (null != _popupComponent)
            {
            }

            this.currentAppearedPopup = _popupComponent;
        }
    }
    //-------------------------------------------------------------------------
    void On_StarStage_Button_Clicked(Notification noitification)
    {
        // No null check before the assignment, so a prefab without StarStagePopup would set
        // currentAppearedPopup to null.
        GameObject _popup = NGUITools.AddChild(this.popupParentObject, this.starStagePopupPrefab.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            StarStagePopup _popupComponent = _popup.GetComponent<StarStagePopup>();

            this.currentAppearedPopup = _popupComponent;
        }
    }
    //-------------------------------------------------------------------------
    void On_TokenShop_Button_Clicked(Notification noitification)
    {
        // As with the star stage popup, the component is stored without a null check.
        GameObject _popup = NGUITools.AddChild(this.popupParentObject, this.tokenShopPopupPrefab.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            TokenShopPopup _popupComponent = _popup.GetComponent<TokenShopPopup>();

            this.currentAppearedPopup = _popupComponent;
        }
    }
    void On_MapOption_Button_Clicked(Notification notification)
    {
        // Clones the option popup; its handler is registered in Awake like the others.
        GameObject _popup = NGUITools.AddChild(this.popupParentObject, this.optionPopupPrefab.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            OptionPopup _popupComponent = _popup.GetComponent<OptionPopup>();
            if (null != _popupComponent)
            {
            }

            this.currentAppearedPopup = _popupComponent;
        }
    }
    void On_Stamina_Button_Clicked(Notification notification)
    {
        GameObject _popup = NGUITools.AddChild(this.popupParentObject, this.generalShopPopupPrefab.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            GeneralShopPopup _popupComponent = _popup.GetComponent<GeneralShopPopup>();
            if (null != _popupComponent)
            {
                _popupComponent.ShowLife();
            }

            this.currentAppearedPopup = _popupComponent;
        }
    }
    void On_Gem_Button_Clicked(Notification notification)
    {
        GameObject _popup = NGUITools.AddChild(this.popupParentObject, this.generalShopPopupPrefab.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            GeneralShopPopup _popupComponent = _popup.GetComponent<GeneralShopPopup>();
            if (null != _popupComponent)
            {
                _popupComponent.ShowGem();
            }

            this.currentAppearedPopup = _popupComponent;
        }
    }
    void On_Coin_Button_Clicked(Notification notification)
    {
        GameObject _popup = NGUITools.AddChild(this.popupParentObject, this.generalShopPopupPrefab.gameObject);
        if (null != _popup)
        {
            NGUITools.SetLayer(_popup.gameObject, LayerMask.NameToLayer("Default"));

            GeneralShopPopup _popupComponent = _popup.GetComponent<GeneralShopPopup>();
            if (null != _popupComponent)
            {
                _popupComponent.ShowCoin();
            }

            this.currentAppearedPopup = _popupComponent;
        }
    }
    #endregion
}
