/*
 * Builds the map, title and in-game social controls in code and wires each one to the popup
 * templates it opens. Map lines six controls along one bar and stores popup prefabs both on the
 * controls and on the MapScenePopupUIManager, so that manager must already exist. Intro and Game
 * add smaller pieces, and Game reads the HUD labels' font sizes, so those labels must already be
 * linked. Controls with linked fields are added to an inactive object and activated only after
 * linking, so their Awake and OnEnable run with the fields set. Cell templates come from
 * ViewBuilder.Prefab, which builds each name once and returns the stored object on later calls.
 */
using UnityEngine;

/// <summary>
/// The social and system views: inbox, Facebook buttons, leaderboard, options, invites, event
/// notices and the test label, with the popups they clone.
/// </summary>
public static class SocialPrefabs
{
    /// <summary>
    /// The map's buttons (placed under parent) and the popup prefabs MapScenePopupUIManager opens.
    /// </summary>
    public static void Map(GameObject parent, MapScenePopupUIManager popups)
    {
        // All six controls hang off this bar, spaced 100 apart on x from 0 (inbox) to 500 (option
        // fan), so in the parent's space they run from x = -300 to 200.
        GameObject bar = ViewBuilder.Child(parent, "SocialButtons");
        bar.transform.localPosition = new Vector3(-300f, -500f, 0f);

        NotificationButton inbox = ViewBuilder.Child<NotificationButton>(bar, "NotificationButton");
        // NotificationButton gets no UIButton here, so the collider that NGUI touches is added
        // directly; FacebookPopupButton below is handled the same way.
        inbox.gameObject.AddComponent<BoxCollider>();
        // The inbox keeps the popup template itself, not an instance of it.
        inbox.popupSample = MessageBoxPopupPrefab().gameObject;
        inbox.spriteAlert = ViewBuilder.Sprite(inbox.gameObject, "spriteAlert", "icon_noti_new");

        FacebookButton facebook = FacebookButtonView(bar, "FacebookButton", FacebookButton.E_FACEBOOK_BTN_POS.MAP_SCENE);
        facebook.transform.localPosition = new Vector3(100f, 0f, 0f);

        FacebookPopupButton facebookPopup = ViewBuilder.Child<FacebookPopupButton>(bar, "FacebookPopupButton");
        facebookPopup.transform.localPosition = new Vector3(200f, 0f, 0f);
        facebookPopup.gameObject.AddComponent<BoxCollider>();
        // The connect popup carries its own Facebook button, tagged POPUP_OPTION rather than
        // MAP_SCENE.
        facebookPopup.fbConnectPopupSample = GameSceneBuilder.PopupPrefab<FacebookConnectPopup>("FacebookConnectPopup", p =>
            FacebookButtonView(p.gameObject, "FacebookButton", FacebookButton.E_FACEBOOK_BTN_POS.POPUP_OPTION), "okButtonClicked", "closeButtonClicked");

        LeaderBoardButton leaderboard = ViewBuilder.Child<LeaderBoardButton>(bar, "LeaderBoardButton");
        leaderboard.transform.localPosition = new Vector3(300f, 0f, 0f);
        // Adding UIButton through ViewBuilder.Add also adds a BoxCollider when none exists, so
        // unlike the inbox this button needs no explicit collider.
        ViewBuilder.OnClick((UIButton)ViewBuilder.Add(leaderboard.gameObject, typeof(UIButton)), leaderboard, "OnLeaderboardButtonClicked");
        // The leaderboard popup is stored on the manager rather than on its button; the option
        // popup below is stored the same way.
        popups.leaderboardPopupPrefab = LeaderboardPopupPrefab();

        MapOptionButton mapOption = ViewBuilder.Child<MapOptionButton>(bar, "MapOptionButton");
        mapOption.transform.localPosition = new Vector3(400f, 0f, 0f);
        ViewBuilder.OnClick((UIButton)ViewBuilder.Add(mapOption.gameObject, typeof(UIButton)), mapOption, "OnMapOptionButtonClicked");
        popups.optionPopupPrefab = GameSceneBuilder.PopupPrefab<OptionPopup>("OptionPopup", "bgmButtonClicked", "sfxButtonClicked", "closeButtonClicked");

        OptionButton(bar).transform.localPosition = new Vector3(500f, 0f, 0f);

        popups.inviteFriendsPopupPrefab = InviteFriendsPopupPrefab();
        popups.notiEventPopupPrefab = GameSceneBuilder.PopupPrefab<NotiEventPopup>("NotiEventPopup", "okButton:okButtonClicked", "closeButtonClicked");
        popups.reviewPopupPrefab = GameSceneBuilder.PopupPrefab<ReviewPopup>("ReviewPopup", "OnFunSureButtonClicked", "goReviewButtonClicked", "noButtonClicked");
    }

    /// <summary>
    /// The title's Facebook button and test-mode label (counts five-finger taps for the cheat switch).
    /// </summary>
    public static void Intro(GameObject panel)
    {
        FacebookButtonView(panel, "FacebookButton", FacebookButton.E_FACEBOOK_BTN_POS.INTRO_SCENE).transform.localPosition = new Vector3(0f, -300f, 0f);

        GameObject go = ViewBuilder.Child(panel, "ConfigTestModeLabel");
        // Deactivated so that ConfigTestModeLabel's Awake waits until its label field is linked;
        // the SetActive(true) below then runs it.
        go.SetActive(false);
        go.AddComponent<ConfigTestModeLabel>().label = ViewBuilder.Child<UILabel>(go, "label");
        go.SetActive(true);
    }

    /// <summary>
    /// The in-game magnifier that enlarges the HUD's move and score labels.
    /// </summary>
    public static void Game(GameObject panel, BasicGamePanel hud)
    {
        GameObject go = ViewBuilder.Child(panel, "LabelSizeUpButton");
        go.SetActive(false);
        LabelSizeUpButton button = go.AddComponent<LabelSizeUpButton>();
        button.sprite = ViewBuilder.Sprite(go, "sprite", "ui_glass_p");
        ViewBuilder.OnClick((UIButton)ViewBuilder.Add(go, typeof(UIButton)), button, "OnButtonClicked");
        // Only the turn and score labels are enlarged, and both must already be set on hud because
        // their font sizes are read now.
        UILabel[] labels = { hud.turnLabel, hud.scoreLabel };
        button.sizeData = new LabelSizeData[labels.Length];
        for (int i = 0; i < labels.Length; i++)
        {
            button.sizeData[i].label = labels[i];
            // The enlarged size is fixed at build time from the current size, e.g. a 24-point
            // label gets 32.
            button.sizeData[i].largeSize = labels[i].fontSize + 8;
            button.sizeData[i].spaceX = 2;
            button.sizeData[i].movePosition = new Vector3(0f, 4f, 0f);
        }
        go.SetActive(true);
    }

    /// <summary>
    /// A rewarded-video button of one ad zone (WatchAdsButton's OnClick shows the zone's ad).
    /// </summary>
    public static WatchAdsButton AdsButton(GameObject parent, string name, string zoneId)
    {
        GameObject go = ViewBuilder.Child(parent, name);
        // zoneId is set while the object is inactive, so the button's Awake and OnEnable already
        // see its zone.
        go.SetActive(false);
        go.AddComponent<BoxCollider>();
        WatchAdsButton button = go.AddComponent<WatchAdsButton>();
        button.zoneId = zoneId;
        go.SetActive(true);
        return button;
    }

    /// <summary>
    /// Shared by the title, the map, the Facebook connect popup and the leaderboard popup; only the
    /// position tag differs between them.
    /// </summary>
    static FacebookButton FacebookButtonView(GameObject parent, string name, FacebookButton.E_FACEBOOK_BTN_POS position)
    {
        GameObject go = ViewBuilder.Child(parent, name);
        go.SetActive(false);
        go.AddComponent<BoxCollider>();
        FacebookButton button = go.AddComponent<FacebookButton>();
        button.ePosition = position;
        button.labelButton = SceneBasics.Label(go, "labelButton", "facebook_connect");
        button.loadingObject = ViewBuilder.Child(go, "loadingObject");
        // The loading marker starts hidden, while the login-bonus object stays active.
        button.loadingObject.SetActive(false);
        button.loginBonusObject = ViewBuilder.Child(go, "loginBonusObject");
        button.labelLoginReward = ViewBuilder.Child<UILabel>(button.loginBonusObject, "labelLoginReward");
        go.SetActive(true);
        return button;
    }

    static MessageBoxPopup MessageBoxPopupPrefab()
    {
        return GameSceneBuilder.PopupPrefab<MessageBoxPopup>("MessageBoxPopup", p =>
        {
            // Message cells go into this grid inside the scroll view; the popup keeps a reference
            // to the grid, not to the scroll view.
            UIScrollView scroll = ViewBuilder.Child<UIScrollView>(p.gameObject, "ScrollView");
            p.grid = ViewBuilder.Child<UIGrid>(scroll.gameObject, "grid");
            // The cell template is a separate named prefab, so building it again returns the
            // stored object without rerunning this setup.
            p.messageItemSample = ViewBuilder.Prefab<MessageBoxItemCell>("MessageBoxItemCell", c =>
            {
                GameSceneBuilder.PopupButtons(c, "objGetButton:GetHeartButtonClicked", "objSendButton:SendHeartButtonClicked");
                ViewBuilder.Fill(c, "grid");
            }).gameObject;
            p.objectLoading = ViewBuilder.Child(p.gameObject, "objectLoading");
            // Loading and no-message objects are separate children, and only the loading one
            // starts hidden.
            p.objectLoading.SetActive(false);
            p.objectNoMessage = ViewBuilder.Child(p.gameObject, "objectNoMessage");
        }, "okButtonClicked", "closeButtonClicked");
    }

    static OptionLeaderBoardPopup LeaderboardPopupPrefab()
    {
        return GameSceneBuilder.PopupPrefab<OptionLeaderBoardPopup>("OptionLeaderBoardPopup", p =>
        {
            p.grid = ViewBuilder.Child<UIGrid>(ViewBuilder.Child<UIScrollView>(p.gameObject, "ScrollView").gameObject, "grid");
            p.rankItem = ViewBuilder.Prefab<RankItemCell>("RankItemCell", c =>
            {
                GameSceneBuilder.PopupButtons(c, "objectSendButton:SendHeartButtonClicked");
                ViewBuilder.Fill(c);
            }).gameObject;
            p.facebookLoginObject = ViewBuilder.Child(p.gameObject, "facebookLoginObject");
            // This object starts hidden and holds the leaderboard's Facebook button, so that
            // button shows only once the popup activates it.
            p.facebookLoginObject.SetActive(false);
            FacebookButtonView(p.facebookLoginObject, "FacebookButton", FacebookButton.E_FACEBOOK_BTN_POS.POPUP_LEADERBOARD);
            ViewBuilder.Fill(p, "facebookNativeAds");
        }, "okButtonClicked", "closeButtonClicked", "gameCenterButtonClicked");
    }

    /// <summary>
    /// The invite / ask-for-lives list (map popups, the shop's ask button, the game's rank popup).
    /// </summary>
    public static InviteFriendsPopup InviteFriendsPopupPrefab()
    {
        return GameSceneBuilder.PopupPrefab<InviteFriendsPopup>("InviteFriendsPopup", p =>
        {
            p.grid = ViewBuilder.Child<UIGrid>(ViewBuilder.Child<UIScrollView>(p.gameObject, "ScrollView").gameObject, "grid");
            p.inviteFriendsCellSample = ViewBuilder.Prefab<InviteFriendsCell>("InviteFriendsCell", c =>
            {
                // Each list cell holds two friend entries, named InviteFriendItem0 and
                // InviteFriendItem1.
                c.innerItem = new InviteFriendItem[2];
                for (int i = 0; i < c.innerItem.Length; i++)
                {
                    c.innerItem[i] = ViewBuilder.Child<InviteFriendItem>(c.gameObject, "InviteFriendItem" + i);
                    // Each entry gets its own UIButton, with the collider Add supplies, calling
                    // that entry's OnClickItem.
                    ViewBuilder.OnClick((UIButton)ViewBuilder.Add(c.innerItem[i].gameObject, typeof(UIButton)), c.innerItem[i], "OnClickItem");
                    ViewBuilder.Fill(c.innerItem[i]);
                }
            }).gameObject;
            ViewBuilder.Fill(p);
        }, "SendInvite", "CloseButtonClicked", "ClickWickedFriendsButton", "ClickSelectAllButton");
    }

    /// <summary>
    /// The option fan: the button opens a bundle of sub-buttons (options, tip, achievements,
    /// leaderboard).
    /// </summary>
    static OptionButton OptionButton(GameObject parent)
    {
        GameObject go = ViewBuilder.Child(parent, "OptionButton");
        go.SetActive(false);
        go.AddComponent<BoxCollider>();
        OptionButton option = go.AddComponent<OptionButton>();
        // Only Map builds this fan, so the map-scene flag is always set.
        option.isOnMapScene = true;
        option.arrowSprite = ViewBuilder.Child<UISprite>(go, "arrowSprite");
        option.darkSprite = ViewBuilder.Child<UISprite>(go, "darkSprite");
        option.buttonBundleBGSprite = ViewBuilder.Child<UISprite>(go, "buttonBundleBGSprite");
        option.buttonBundleBGSprite.width = 80;
        option.buttonBundleBGSprite.height = 320;
        option.buttonBundleObject = ViewBuilder.Child(go, "buttonBundleObject");
        option.buttonList = new System.Collections.Generic.List<GameObject>();
        // Each string serves as both the sub-button's child name and the OptionButton method it
        // calls; all four sit at the bundle's origin, because Child zeroes the local position.
        foreach (string handler in new[] { "optionButtonClicked", "tipButtonClicked", "achieveButtonClicked", "leaderBoardButtonClicked" })
            option.buttonList.Add(ViewBuilder.Button(option.buttonBundleObject, handler, option, handler).gameObject);
        // Activated only after the sprites, the bundle object and the button list are linked.
        go.SetActive(true);
        return option;
    }
}
