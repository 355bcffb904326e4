/*
 * Builds the shop and purchase popups and links them into the map and game scenes' popup managers.
 * LinkMap and LinkGame are the entry points: they store freshly built popup prefabs in the
 * managers' fields, and LinkMap also lays out the event buttons column. Each popup comes from
 * GameSceneBuilder.PopupPrefab, given a setup lambda for its inner parts and handler names as
 * strings. The helpers EventButton, Part and Tab wrap the repeated make-a-child, wire-a-click or
 * fill steps. The map and game scenes each build their own general shop and item buy popup; the
 * two instances are not shared.
 */
using UnityEngine;

/// <summary>
/// The shops and purchase popups of the map and game scenes: the general shop with its life, gem
/// and coin tabs, the item buy popup, the continue offer, the package offer, the token shop, and
/// the map's event buttons that open them.
/// </summary>
public static class ShopPrefabs
{
    public static void LinkMap(MapScenePopupUIManager popups, GameObject panel)
    {
        // Both scenes get separate copies of these popups because LinkGame calls the same builders
        // again.
        popups.generalShopPopupPrefab = GeneralShopPopup();
        popups.itemBuyComponentSample = ItemBuyComponent();
        popups.packageItemEventPopupSample = PackageItemEventPopup();
        popups.tokenShopPopupPrefab = TokenShopPopup();

        // The event buttons hang under one parent, at (-250, 300) on the panel.
        GameObject buttons = ViewBuilder.Child(panel, "EventButtons");
        buttons.transform.localPosition = new Vector3(-250f, 300f, 0f);
        // The last argument is the slot index; slots stack downward 100 units apart.
        EventButton<TokenShopButton>(buttons, "TokenShopButton", "OnTokenShopButtonClicked", 0);
        EventButton<PackageItemEventButton>(buttons, "PackageItemEventButton", "OnPackageItemButtonClicked", 1);
        EventButton<FirstPurchaseEventButton>(buttons, "FirstPurchaseEventButton", "OnFirstPurchaseButtonClicked", 2);
        // Stacks the shown ones in a column, and hides them while the option fan is open.
        EventBundleManager bundle = buttons.AddComponent<EventBundleManager>();
        // Sized from childCount after the three EventButton calls. So it holds every child under
        // the parent, in child order. Moving this above the calls would leave the list empty.
        bundle.eventButtonList = new GameObject[buttons.transform.childCount];
        for (int i = 0; i < bundle.eventButtonList.Length; i++) bundle.eventButtonList[i] = buttons.transform.GetChild(i).gameObject;
    }

    /// <summary>
    /// The game scene's shops, and the use and cancel buttons of the in-game item bar's target
    /// marker.
    /// </summary>
    public static void LinkGame(GameScenePopupUIManager popups, ItemUIComponent itemBar)
    {
        popups.generalShopPopupPrefab = GeneralShopPopup();
        popups.itemBuyComponentSample = ItemBuyComponent();
        // Both buttons sit under the item bar's selected-item marker and report to the item bar
        // itself.
        ViewBuilder.Button(itemBar.selectedItemObject, "UseButton", itemBar, "OnUseButtonClicked");
        ViewBuilder.Button(itemBar.selectedItemObject, "CancelButton", itemBar, "OnCancelButtonClicked");
    }

    static void EventButton<T>(GameObject parent, string name, string handler, int i) where T : MonoBehaviour
    {
        T button = ViewBuilder.Child<T>(parent, name);
        // For example, slot 2 sits at y = -200 relative to the column, which puts it at y = 100 on
        // the panel.
        button.transform.localPosition = new Vector3(0f, -100f * i, 0f);
        ViewBuilder.OnClick((UIButton)ViewBuilder.Add(button.gameObject, typeof(UIButton)), button, handler);
    }

    static T Part<T>(GameObject parent, string name) where T : Component
    {
        T c = ViewBuilder.Child<T>(parent, name);
        ViewBuilder.Fill(c);
        return c;
    }

    /// <summary>
    /// Returns the sprite so the popup can keep it and swap its look when the active tab changes.
    /// Clicks go to the popup, not to the tab.
    /// </summary>
    static UISprite Tab(MonoBehaviour popup, string name, string handler)
    {
        UISprite tab = ViewBuilder.Child<UISprite>(popup.gameObject, name);
        ViewBuilder.OnClick((UIButton)ViewBuilder.Add(tab.gameObject, typeof(UIButton)), popup, handler);
        return tab;
    }

    // ------------------------------------------------------------------ general shop

    public static GeneralShopPopup GeneralShopPopup()
    {
        return GameSceneBuilder.PopupPrefab<GeneralShopPopup>("GeneralShopPopup", p =>
        {
            // Each tab's sprite and its content object are stored in paired fields, so the popup
            // can switch between them.
            p.staminaTabSprite = Tab(p, "staminaTabSprite", "OnLifeTabButtonClicked");
            p.gemTabSprite = Tab(p, "gemTabSprite", "OnGemTabButtonClicked");
            p.coinTabSprite = Tab(p, "coinTabSprite", "OnCoinTabButtonClicked");
            p.staminaObject = Stamina(p.gameObject).gameObject;
            p.gemObject = GemShop(p.gameObject).gameObject;
            p.coinObject = CoinShop(p.gameObject).gameObject;
        }, "OnCloseButtonClicked");
    }

    /// <summary>
    /// The life tab: its three states, and the refill and unlimited buttons (iapButtons 0 and 1).
    /// </summary>
    static StaminaPopup Stamina(GameObject parent)
    {
        StaminaPopup s = ViewBuilder.Child<StaminaPopup>(parent, "staminaObject");
        s.objectStateShop = ViewBuilder.Child(s.gameObject, "objectStateShop");
        // The refill and unlimited buttons sit under objectStateShop, so they show only while that
        // state object is active.
        s.buyButtonObject = ViewBuilder.Child(s.objectStateShop, "buyButtonObject");
        s.buyUnlimitedButtonObject = ViewBuilder.Child(s.objectStateShop, "buyUnlimitedButtonObject");
        s.requestButtonObject = ViewBuilder.Button(s.objectStateShop, "requestButtonObject", s, "askFrinedButtonClicked").gameObject;
        // These must run after the two parent objects above exist. Array order fixes the indices:
        // 0 is refill and 1 is unlimited.
        s.iapButtons = new[] { StaminaButton(s, s.buyButtonObject, "RefillButton"), StaminaButton(s, s.buyUnlimitedButtonObject, "UnlimitedButton") };
        s.loadingObject = Part<LoadingObject>(s.gameObject, "loadingObject");
        s.inviteFriendsPopupSample = SocialPrefabs.InviteFriendsPopupPrefab();
        ViewBuilder.Fill(s);
        return s;
    }

    static StaminaButton StaminaButton(StaminaPopup popup, GameObject parent, string name)
    {
        StaminaButton b = ViewBuilder.Child<StaminaButton>(parent, name);
        // Gives each button a link back to its popup before Fill runs and before any click
        // arrives.
        b.popup = popup;
        ViewBuilder.OnClick((UIButton)ViewBuilder.Add(b.gameObject, typeof(UIButton)), b, "buyButtonClicked");
        ViewBuilder.Fill(b);
        return b;
    }

    /// <summary>
    /// The gem tab: a scroll view whose grid gets one GemButton per gem pack.
    /// </summary>
    static GemBuyPopup GemShop(GameObject parent)
    {
        GemBuyPopup g = ViewBuilder.Child<GemBuyPopup>(parent, "gemObject");
        g.layerName = "UI";
        // The gem grid sits inside a ScrollView, so it can scroll. The coin grid below sits
        // directly under its object and does not scroll.
        g.grid = ViewBuilder.Child<UIGrid>(ViewBuilder.Child<UIScrollView>(g.gameObject, "ScrollView").gameObject, "grid");
        // The sample button is copied once per gem pack into the grid. Its click handler is wired
        // on the sample, so every copy carries it.
        g.buttonSample = ViewBuilder.Prefab<GemButton>("GemButton", b =>
            ViewBuilder.OnClick((UIButton)ViewBuilder.Add(b.gameObject, typeof(UIButton)), b, "buyButtonClicked"));
        ViewBuilder.Fill(g);
        return g;
    }

    static CoinBuyPopup CoinShop(GameObject parent)
    {
        CoinBuyPopup c = ViewBuilder.Child<CoinBuyPopup>(parent, "coinObject");
        c.layerName = "UI";
        c.grid = ViewBuilder.Child<UIGrid>(c.gameObject, "grid");
        c.buttonSample = ViewBuilder.Prefab<CoinButton>("CoinButton", b =>
            ViewBuilder.OnClick((UIButton)ViewBuilder.Add(b.gameObject, typeof(UIButton)), b, "buyButtonClicked"));
        ViewBuilder.Fill(c);
        return c;
    }

    // ------------------------------------------------------------------ items and offers

    public static ItemBuyComponent ItemBuyComponent()
    {
        return GameSceneBuilder.PopupPrefab<ItemBuyComponent>("ItemBuyComponent",
            p => p.loadingObject = Part<LoadingObject>(p.gameObject, "loadingObject"),
            "okButtonClicked", "cancelButtonClicked");
    }

    /// <summary>
    /// The continue offer after running out of moves (normal and star stages).
    /// </summary>
    public static T BuyMoreChancePopup<T>(string name) where T : BuyMoreChancePopup
    {
        return GameSceneBuilder.PopupPrefab<T>(name, p =>
        {
            // The gauge component rides on the timerGauge sprite's own GameObject, which shows the
            // time left on the offer.
            p.timerGauge = ViewBuilder.Child<UISprite>(p.gameObject, "timerGauge").gameObject.AddComponent<GaugeSprite>();
            p.loadingObject = Part<LoadingObject>(p.gameObject, "loadingObject");
            // The loading overlay starts hidden and is shown while a purchase is pending.
            p.loadingObject.gameObject.SetActive(false);
        }, "itemBought", "itemCanceled");
    }

    static PackageItemEventPopup PackageItemEventPopup()
    {
        return GameSceneBuilder.PopupPrefab<PackageItemEventPopup>("PackageItemEventPopup", "buyButtonClicked", "popupClosed");
    }

    // ------------------------------------------------------------------ token shop

    static TokenShopPopup TokenShopPopup()
    {
        return GameSceneBuilder.PopupPrefab<TokenShopPopup>("TokenShopPopup", p =>
        {
            p.grid = ViewBuilder.Child<UIGrid>(p.gameObject, "grid");
            p.tokenShopItemSample = ViewBuilder.Prefab<TokenShopItemButton>("TokenShopItemButton", b =>
            {
                // NGUI hit-tests colliders, so each item cell gets a BoxCollider.
                b.gameObject.AddComponent<BoxCollider>();
                ViewBuilder.Fill(b);
                // The status label starts hidden on the sample, so every copied cell starts hidden
                // too.
                b.statusLabel.gameObject.SetActive(false);
            }).gameObject;
            // The detail popup opened from an item is a separate prefab, with its own ok and
            // cancel handlers.
            p.tokenShopItemDetailPopupSample = GameSceneBuilder.PopupPrefab<TokenShopItemBuyComponent>("TokenShopItemBuyComponent", "okButtonClicked", "cancelButtonClicked");
            p.messagePopupObject = ViewBuilder.Child(p.gameObject, "messagePopupObject");
            p.messageLabel = ViewBuilder.Child<UILabel>(p.messagePopupObject, "messageLabel");
            ViewBuilder.Button(p.messagePopupObject, "MessageCloseButton", p, "On_MessageBoxCloseButtonClicked");
            // The message box is built inside the token shop and stays hidden until a message is
            // shown. Its close button reports to the shop.
            p.messagePopupObject.SetActive(false);
        }, "CloseButtonClicked");
    }
}
