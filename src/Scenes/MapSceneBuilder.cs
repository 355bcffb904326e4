/*
 * Builds the Mobile_Map scene in code rather than from a saved scene. Register ties Build to the
 * scene name at load time. Build creates the managers, then the scrolling plate, HUD, top menu and
 * feature buttons, and gives the managers the popup prefabs they clone. It finally moves several
 * buttons into the top menu and re-adds the UI root just before activation. Backgrounds and the
 * public popup factories are also called by other scene builders, so changes to them reach beyond
 * this scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Mobile_Map scene: the scrolling chapter plate with its stage buttons, the HUD, the managers
/// that open the start popup and the map's other popups, and the prefabs they clone.
/// </summary>
public static class MapSceneBuilder
{
    // Guide points on the plate; a chapter uses as many as it has stages.
    const int MaxStagesPerChapter = 11;

    /// <summary>
    /// Unity calls this before any scene loads; the string is the key Build is filed under, so it
    /// must match the name used when the map scene is requested.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        SceneManager.RegisterScene("Mobile_Map", Build);
    }

    public static void Build()
    {
        // The UI root is taken out of roots here and appended again just before Activate, so it
        // ends up behind everything added to roots in between.
        SceneBasics s = new SceneBasics();
        // The plate and HUD wake after the managers they look up (AtlasLoader, popup managers).
        s.roots.Remove(s.uiRoot);

        // Managers are created before any view, in this order, so the views built below can be
        // wired to them.
        s.Manager(typeof(DataLoader));
        s.Manager(typeof(ItemManager));
        s.Manager(typeof(AtlasLoader));
        s.Manager(typeof(MapScenePopupManager));
        s.Manager(typeof(MapSceneSound));
        s.Manager(typeof(HeartTimerActivator));
        ViewBuilder.Child(s.uiRoot, "EffectLayer");

        // The plate is built before MapSceneManager so the manager's plate field can be set right
        // after it is created.
        MapPlateDraggable plate = Plate(s.panel);

        UIPanel itemUIPanel = ViewBuilder.Child<UIPanel>(s.uiRoot, "ItemUIPanel");
        UIPanel popupPanel = ViewBuilder.Child<UIPanel>(s.uiRoot, "PopupPanel");

        MapSceneManager map = (MapSceneManager)s.Manager(typeof(MapSceneManager));
        map.plate = plate;
        map.itemUIPanel = itemUIPanel;
        // The normal and hard start popups come from the same factory and differ only in prefab
        // name.
        map.popupSample = GameStartPopupPrefab("GameStartPopup");
        map.popupHardSample = GameStartPopupPrefab("GameStartHardPopup");
        map.stageRankPopupSample = StageRankPopupPrefab();

        MapScenePopupUIManager popups = (MapScenePopupUIManager)s.Manager(typeof(MapScenePopupUIManager));
        popups.popupParentObject = popupPanel.gameObject;
        popups.buyCompletePopupSample = GameSceneBuilder.BuyCompletePopupPrefab().gameObject;
        popups.dailyBonusPopupPrefab = DailyBonusPopupPrefab();
        // The setup callback adds an ads button to the ticket popup; the two names are the
        // handlers its unlock and close buttons call.
        popups.ticketBuyPopupPrefab = GameSceneBuilder.PopupPrefab<TicketBuyPopup>("TicketBuyPopup", p => SocialPrefabs.AdsButton(p.gameObject, "adsButton", "EpisodeUnlockVideo"), "OnUnlockButtonClicked", "OnCloseButtonClicked");
        // The unlocked popup is a prefab held by the ticket popup prefab, so it is cloned by that
        // popup, not by the UI manager.
        popups.ticketBuyPopupPrefab.ticketUnlockedPopupPrefab = GameSceneBuilder.PopupPrefab<TicketUnlockedPopup>("TicketUnlockedPopup", "okButtonClicked");
        popups.miniMapPopuplPrefab = MiniMapPopupPrefab();
        popups.characterSelectPopupSample = CharacterSelectPopupPrefab();
        popups.freeLifePopupPrefab = GameSceneBuilder.FreeLifePopupPrefab();

        Hud(s.panel);

        // Top menu and the roulette the back key looks at.
        MapSceneUIButtonHandler menu = ViewBuilder.Child<MapSceneUIButtonHandler>(s.panel, "MapSceneUIButtonHandler");
        ViewBuilder.Fill(menu, "colliders", "facebookNativeAds");
        ViewBuilder.Button(menu.gameObject, "TopMenuButton", menu, "OnTopMenuContainerClicked");
        // The menu hides above the screen and drops to the handler's place; the screen-wide dim under
        // it closes it.
        menu.objectTopMenuContainer.transform.localPosition = new Vector3(0f, SceneBasics.ScreenHeight, 0f);
        // The dim is 720 wide and screen high so it covers the whole view, and the widget collider
        // makes taps on it reach its UIButton.
        menu.topMenuContainerDimm.width = 720;
        menu.topMenuContainerDimm.height = SceneBasics.ScreenHeight;
        NGUITools.AddWidgetCollider(menu.topMenuContainerDimm.gameObject, true);
        ViewBuilder.OnClick((UIButton)ViewBuilder.Add(menu.topMenuContainerDimm.gameObject, typeof(UIButton)), menu, "OnTopMenuContainerDimmClicked");
        // The dim starts hidden and is only hit-testable once something turns it on.
        menu.topMenuContainerDimm.gameObject.SetActive(false);
        RouletteButton roulette = ViewBuilder.Child<RouletteButton>(s.panel, "RouletteButton");
        roulette.roulettePanel = ViewBuilder.Child<RoulettePanel>(s.panel, "RoulettePanel");
        // The roulette panel starts hidden; its ads button is created before Fill runs on the
        // panel.
        roulette.roulettePanel.gameObject.SetActive(false);
        roulette.roulettePanel.adsButton = SocialPrefabs.AdsButton(roulette.roulettePanel.gameObject, "adsButton", "SpinTheWheelVideo");
        ViewBuilder.Fill(roulette.roulettePanel, "adsButton");
        ViewBuilder.Fill(roulette);
        RewardPrefabs.Roulette(roulette);

        // The reward and shop features' buttons and popups.
        RewardPrefabs.Map(s.panel, popups);
        // These helpers must run before the reparenting loop below, because it finds buttons under
        // SocialButtons and RewardButtons by path.
        ShopPrefabs.LinkMap(popups, s.panel);
        SocialPrefabs.Map(s.panel, popups);

        GameObject miniMap = ViewBuilder.Child(s.panel, "MiniMapButton");
        // NGUI buttons need a collider to receive taps, so each tappable object here gets a
        // BoxCollider.
        miniMap.AddComponent<BoxCollider>();
        miniMap.AddComponent<MiniMapButton>().buttonObject = miniMap;
        GameObject toCurrent = ViewBuilder.Child(s.panel, "MapMoveToCurrentButton");
        toCurrent.AddComponent<BoxCollider>();
        toCurrent.AddComponent<MapMoveToCurrentButton>();

        // In the top menu: the inbox that the event notices point at, the buttons whose popups
        // reopen the menu as they close (leaderboard, achievements, mini map) and the roulette.
        string[] inMenu = { "SocialButtons/NotificationButton", "SocialButtons/LeaderBoardButton", "RewardButtons/AchievementButton", "MiniMapButton", "RouletteButton" };
        // Each path is looked up under the panel and moved into the top menu; a missing path makes
        // Find return null and the next line throws. Positions run from -200 for i = 0 to 200 for
        // i = 4, so the five buttons sit 100 apart, centred on x = 0.
        for (int i = 0; i < inMenu.Length; i++)
        {
            Transform t = s.panel.transform.Find(inMenu[i]);
            t.parent = menu.objectTopMenuContainer.transform;
            t.localPosition = new Vector3(-200f + 100f * i, 0f, 0f);
        }

        s.Transition();
        s.roots.Add(s.uiRoot);
        s.Activate();
    }

    /// <summary>
    /// The chapters' backgrounds (map_bg_N in MapGuide/m_guide_N), blank: 480 wide as the guides are,
    /// and at the map's scale taller than the screen, so the plate scrolls over the stage buttons.
    /// </summary>
    public static void Backgrounds()
    {
        // Chapters run from 1 to MAX_CHAPTER_COUNT inclusive; for c = 3 the asset path is
        // map_bg/map_bg_3 and the texture is named map_bg_3. n is declared inside the loop body,
        // so each factory keeps its own name.
        for (int c = 1; c <= Config.MAX_CHAPTER_COUNT; c++)
        {
            string n = "map_bg_" + c;
            Resources.RegisterAsset("map_bg/" + n, () => new Texture2D(480, SceneBasics.ScreenHeight) { name = n });
        }
    }

    /// <summary>
    /// The plate: its background, the guide points named stage_1.., the avatar, the chapter buttons
    /// and the stage button template.
    /// </summary>
    static MapPlateDraggable Plate(GameObject panel)
    {
        GameObject go = ViewBuilder.Child(panel, "MapPlate");
        MapPlateDraggable plate = go.AddComponent<MapPlateDraggable>();
        // The plate's own background starts at 480 by 480 and is the only entry in backgrounds.
        UITexture bg = ViewBuilder.Child<UITexture>(go, "Background");
        bg.width = 480;
        bg.height = 480;
        plate.backgrounds = new System.Collections.Generic.List<UITexture> { bg };
        Backgrounds();
        plate.guideObject = ViewBuilder.Child(go, "MapButtonGuide");
        // Guide points are children stage_1 to stage_11 of MapButtonGuide.
        for (int i = 1; i <= MaxStagesPerChapter; i++) ViewBuilder.Child(plate.guideObject, "stage_" + i);

        CurrentPosObject current = ViewBuilder.Child<CurrentPosObject>(go, "CurrentPosObject");
        ViewBuilder.Fill(current);
        plate.currentPosObject = current.gameObject;
        // The first-run walk starts here (outside the plate, below the first stage).
        ViewBuilder.Child(panel, "OpeningAnimationStartPosition").transform.localPosition = new Vector3(0f, -600f, 0f);

        // Inside this class the bare name ChapterButton in an expression means the static method
        // below, so global:: is needed to reach the type and its Type enum.
        plate.nextChapterButton = ChapterButton(go, "NextChapterButton", global::ChapterButton.Type.Next, plate, "OnNextChapterButtonClicked");
        plate.backChapterButton = ChapterButton(go, "BackChapterButton", global::ChapterButton.Type.Back, plate, "OnBackChapterButtonClicked");

        // Each stage button clone has a collider for taps, and its number label is shifted 10
        // units below the button's centre.
        plate.buttonSample = ViewBuilder.Prefab<MapSelectButton>("MapSelectButton", b =>
        {
            b.gameObject.AddComponent<BoxCollider>();
            ViewBuilder.Fill(b, "areaSprite");
            b.nLabel.transform.localPosition = new Vector3(0f, -10f, 0f);
        });
        plate.friendsPosObjSample = ViewBuilder.Prefab<FriendPosObject>("FriendPosObject").gameObject;
        // The opening animation is registered as a factory and is built only when that resource
        // path is requested.
        Resources.RegisterPrefab("Prefab/Animation/OpeningFirstEnterAnimation", OpeningFirstEnterAnimationPrefab);
        return plate;
    }

    static ChapterButton ChapterButton(GameObject parent, string name, ChapterButton.Type type, MonoBehaviour target, string method)
    {
        ChapterButton button = ViewBuilder.Child<ChapterButton>(parent, name);
        button.type = type;
        // The button gets an Animator, and its click is routed to the given handler on the plate.
        button.gameObject.AddComponent<Animator>();
        ViewBuilder.OnClick((UIButton)ViewBuilder.Add(button.gameObject, typeof(UIButton)), target, method);
        return button;
    }

    static GameObject OpeningFirstEnterAnimationPrefab()
    {
        GameObject go = new GameObject("OpeningFirstEnterAnimation");
        // The component's animator, dduing and particle fields point at parts built here, and
        // dduing holds a single sprite child.
        OpeningFirstEnterAnimation a = go.AddComponent<OpeningFirstEnterAnimation>();
        a.animator = go.AddComponent<Animator>();
        a.dduing = ViewBuilder.Child(go, "Dduing");
        ViewBuilder.Child<UISprite>(a.dduing, "Sprite");
        a.particle = ViewBuilder.Child<ParticleSystem>(go, "Particle");
        return go;
    }

    /// <summary>
    /// Lives, coins and gems, with the life icon the start popup flies a life from.
    /// </summary>
    static void Hud(GameObject panel)
    {
        GameObject hud = ViewBuilder.Child(panel, "Hud");
        // The HUD sits at y = 580 with lives in the centre, coins at x = 200 and gems at x = -200.
        // Each counter gets a collider so it can be tapped.
        hud.transform.localPosition = new Vector3(0f, 580f, 0f);
        HeartManager heart = ViewBuilder.Child<HeartManager>(hud, "HeartManager");
        heart.gameObject.AddComponent<BoxCollider>();
        // The heart sprite is assigned before Fill runs on the heart manager.
        heart.heartSprite = ViewBuilder.Sprite(heart.gameObject, "LifeIconSprite", "icon_life");
        ViewBuilder.Fill(heart);
        CoinManager coin = ViewBuilder.Child<CoinManager>(hud, "CoinManager");
        coin.transform.localPosition = new Vector3(200f, 0f, 0f);
        coin.gameObject.AddComponent<BoxCollider>();
        ViewBuilder.Fill(coin);
        GemManager gem = ViewBuilder.Child<GemManager>(hud, "GemManager");
        gem.transform.localPosition = new Vector3(-200f, 0f, 0f);
        gem.gameObject.AddComponent<BoxCollider>();
        ViewBuilder.Fill(gem);
    }

    // ------------------------------------------------------------------ popups

    /// <summary>
    /// The stage start popup (map and game scenes): goals, stars, the character carousel, the
    /// pre-game item bar and the start, cancel and character buttons.
    /// </summary>
    public static GameStartPopup GameStartPopupPrefab(string name)
    {
        return ViewBuilder.Prefab<GameStartPopup>(name, p =>
        {
            // Handler strings pair with the popup's buttons, some written as button:handler and
            // the last as a bare handler name.
            GameSceneBuilder.PopupButtons(p, "startButton:startGame", "closeButton:cancelButtonClicked", "CharacterChangeButtonClicked");
            p.stageLabelLocal = ViewBuilder.Child<UILocalizeValue>(p.gameObject, "stageLabelLocal");
            // An existing UILabel on the localize object is reused, otherwise one is added; its
            // text is then set from the localization key stage.
            UILabel stageLabel = p.stageLabelLocal.GetComponent<UILabel>() ?? p.stageLabelLocal.gameObject.AddComponent<UILabel>();
            stageLabel.text = Localization.Get("stage");
            // Three 40 by 40 star sprites and four mission target sprites are made; the counts fix
            // how many stars and goals the popup can show.
            p.starSprite = new UISprite[3];
            for (int i = 0; i < 3; i++)
            {
                p.starSprite[i] = ViewBuilder.Sprite(p.gameObject, "star" + i, "ui_stage_star");
                p.starSprite[i].width = 40;
                p.starSprite[i].height = 40;
            }
            p.uiTagetSpriteGroup = ViewBuilder.Child(p.gameObject, "uiTagetSpriteGroup");
            p.uiMissionTargetSpriteList = new System.Collections.Generic.List<UISprite>();
            for (int i = 0; i < 4; i++) p.uiMissionTargetSpriteList.Add(ViewBuilder.Child<UISprite>(p.uiTagetSpriteGroup, "Target" + i));

            ItemUIComponent items = ViewBuilder.Child<ItemUIComponent>(p.gameObject, "ItemUIComponent");
            items.sceneType = EItemUIType.MapItem;
            items.unlockPopupSample = GameSceneBuilder.ItemUnlockPopupPrefab();
            items.itemButtonList = new ItemButton[3];
            // Three pre-game item buttons sit at x = 0, 100 and 200, and each one's click calls
            // its own OnItemButtonClick.
            for (int i = 0; i < 3; i++)
            {
                ItemButton b = ViewBuilder.Child<ItemButton>(items.gameObject, "ItemButton" + i);
                b.transform.localPosition = new Vector3(100f * i, 0f, 0f);
                ViewBuilder.OnClick((UIButton)ViewBuilder.Add(b.gameObject, typeof(UIButton)), b, "OnItemButtonClick");
                ViewBuilder.Fill(b);
                items.itemButtonList[i] = b;
            }
            ViewBuilder.Fill(items, "selectedTile");
            p.itemComponent = items;

            CharacterCarousel(p.gameObject);
            CharacterRecommend recommend = ViewBuilder.Child<CharacterRecommend>(p.gameObject, "CharacterRecommend");
            ViewBuilder.OnClick((UIButton)ViewBuilder.Add(recommend.gameObject, typeof(UIButton)), recommend, "OnButtonClicked");
            ViewBuilder.Fill(recommend);
            ViewBuilder.Fill(p, "mainPopup", "messageReceiver");
        });
    }

    static void CharacterCarousel(GameObject parent)
    {
        GameObject go = ViewBuilder.Child(parent, "CharacterSelectScrollPanel");
        // The carousel sits 100 units above the popup centre, and the wrap content steps items 200
        // units apart.
        go.transform.localPosition = new Vector3(0f, 100f, 0f);
        UIPanel panel = go.AddComponent<UIPanel>();
        go.AddComponent<UIScrollView>();
        CharacterSelectScrollPanel scroll = go.AddComponent<CharacterSelectScrollPanel>();
        scroll.panel = panel;
        scroll.wrapContent = ViewBuilder.Child<UIWrapContent>(go, "WrapContent");
        scroll.wrapContent.itemSize = 200;
        // Each character item clone gets a collider so it can be tapped in the carousel.
        scroll.characterSelectItemPrefab = ViewBuilder.Prefab<CharacterSelectItem>("CharacterSelectItem", item =>
        {
            item.gameObject.AddComponent<BoxCollider>();
            ViewBuilder.Fill(item, "panel");
        });
        ViewBuilder.Fill(scroll, "scrollBar", "scrollView", "panel");
    }

    /// <summary>
    /// The friends' ranking under the start and result popups (map and game scenes); its grid sits
    /// in a scroll view.
    /// </summary>
    public static StageRankPopup StageRankPopupPrefab()
    {
        return ViewBuilder.Prefab<StageRankPopup>("StageRankPopup", p =>
        {
            GameSceneBuilder.PopupButtons(p, "okButtonClicked", "closeButtonClicked", "facebookButtonClicked", "OnInviteFriendButtonClicked");
            // The rank list is a UIPanel with a scroll view, and the grid inside it receives
            // cloned rankItem cells.
            p.objectScrollview = ViewBuilder.Child<UIPanel>(p.gameObject, "objectScrollview").gameObject;
            p.objectScrollview.AddComponent<UIScrollView>();
            p.grid = ViewBuilder.Child<UIGrid>(p.objectScrollview, "grid");
            p.rankItem = ViewBuilder.Prefab<StageRankItemCell>("StageRankItemCell").gameObject;
        });
    }

    static DailyBonusPopup DailyBonusPopupPrefab()
    {
        return ViewBuilder.Prefab<DailyBonusPopup>("DailyBonusPopup", p =>
        {
            GameSceneBuilder.PopupButtons(p, "closeButtonClicked");
            p.dbCellList = new System.Collections.Generic.List<DailyBonusCell>();
            // Seven reward cells run from x = -300 to x = 300, 100 apart; each getButton calls
            // getButtonClicked on its own cell.
            for (int i = 0; i < 7; i++)
            {
                DailyBonusCell cell = ViewBuilder.Child<DailyBonusCell>(p.gameObject, "DailyBonusCell" + i);
                cell.transform.localPosition = new Vector3(-300f + 100f * i, 0f, 0f);
                cell.getButton = ViewBuilder.Button(cell.gameObject, "getButton", cell, "getButtonClicked");
                ViewBuilder.Fill(cell);
                p.dbCellList.Add(cell);
            }
        });
    }

    /// <summary>
    /// The character list of the start popup's change button (map and game scenes): one card per
    /// character, and a detail card with select and close buttons.
    /// </summary>
    public static CharacterSelectPopup CharacterSelectPopupPrefab()
    {
        return ViewBuilder.Prefab<CharacterSelectPopup>("CharacterSelectPopup", p =>
        {
            GameSceneBuilder.PopupButtons(p, "CloseButtonClicked");
            // Both cards come from one factory; the list card binds only a select handler, while
            // the detail card binds select and close handlers.
            p.characterCardSample = CharacterCardPrefab("CharacterCard", "OnSelectButttonClicked").gameObject;
            p.characterDetailPopupSample = CharacterCardPrefab("CharacterDetailCard", "OnSelectButttonClickedAtDetailPopup", "OnCloseButttonClicked").gameObject;
        });
    }

    static CharacterCard CharacterCardPrefab(string name, params string[] handlers)
    {
        return ViewBuilder.Prefab<CharacterCard>(name, c =>
        {
            c.gameObject.AddComponent<BoxCollider>();
            // The handler names passed in go straight to PopupButtons, so their count and order
            // follow the card's buttons.
            GameSceneBuilder.PopupButtons(c, handlers);
            ViewBuilder.Fill(c, 7);
        });
    }

    static MiniMapPopup MiniMapPopupPrefab()
    {
        return ViewBuilder.Prefab<MiniMapPopup>("MiniMapPopup", p =>
        {
            GameSceneBuilder.PopupButtons(p, "okButtonClicked", "closeButtonClicked");
            // The mini map list scrolls only vertically, with its grid inside the scroll view's
            // panel.
            p.scrollview = ViewBuilder.Child<UIPanel>(p.gameObject, "scrollview").gameObject.AddComponent<UIScrollView>();
            p.scrollview.movement = UIScrollView.Movement.Vertical;
            p.grid = ViewBuilder.Child<UIGrid>(p.scrollview.gameObject, "grid");
            p.miniMapItemSample = ViewBuilder.Prefab<MiniMapItemCell>("MiniMapItemCell", c =>
            {
                // Each mini map row clone gets a collider so it can be tapped.
                c.gameObject.AddComponent<BoxCollider>();
                ViewBuilder.Fill(c, "popup");
            }).gameObject;
        });
    }
}
