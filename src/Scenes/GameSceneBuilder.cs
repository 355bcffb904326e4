/*
 * Constructs the game scene from code. RegisterPrefabs binds the load paths that data tables name
 * to factory functions. Build creates the scene's objects, links their fields and prefabs, and
 * queues them for activation. The private helpers make the tile, block, effect, dashboard and
 * popup prefabs, most of them filling fields found by reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The Mobile_Game scene: one stage of play. Objects are named as the code finds them; each root is
/// activated only after its fields are linked, in the order their Awake methods look each other up.
/// </summary>
public static class GameSceneBuilder
{
    /// <summary>
    /// Each path is bound to a factory, so its object is made only when something loads that path.
    /// The guide table is read here and gives one path per row.
    /// </summary>
    public static void RegisterPrefabs()
    {
        // Resources.Load paths that name prefabs: the characters and bosses of the CSV tables.
        foreach (string name in new[] { "Character_0", "Character_1" })
        {
            // Each factory captures its own copy and builds that character when it is called
            // later.
            string n = name;
            Resources.RegisterPrefab("Prefab/Character/" + n, () => CharacterPrefab(n));
        }
        Resources.RegisterPrefab("Prefab/Character/Boss_0", BossPrefab);
        // The guide popups' animations (art is blank).
        foreach (GuidePopupData guide in CSVReader.Read<GuidePopupData>("CSV/guidePopupdata"))
        {
            string n = guide.PrefabName;
            // Same shape as the boss prefab: an Animator on the root and a UISprite child named
            // Sprite, under the row's prefab name.
            Resources.RegisterPrefab("Prefab/Animation/" + n, () => { GameObject go = new GameObject(n); go.AddComponent<Animator>(); ViewBuilder.Child<UISprite>(go, "Sprite"); return go; });
        }
    }

    static GameObject CharacterPrefab(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Animator>();
        go.AddComponent<BoxCollider>();
        ViewBuilder.Fill(go.AddComponent<Character>());
        return go;
    }

    static GameObject BossPrefab()
    {
        // Unlike the characters, the boss prefab has no collider and no behaviour component, only
        // an Animator and its sprite child.
        GameObject go = new GameObject("Boss_0");
        go.AddComponent<Animator>();
        ViewBuilder.Child<UISprite>(go, "Sprite");
        return go;
    }

    /// <summary>
    /// Builds the scene. Objects wake when activated, so each is made inactive, linked, and then
    /// activated in the order their Awake methods need each other: the event bus and stores, the
    /// UI root and cameras, input, UIManager (GameManager's Awake sends it the move type),
    /// GameManager, the board managers, then the HUD behaviours that read GameManager.
    /// </summary>
    public static void Build()
    {
        // The event bus, the persistent managers and these stores, then the UI root, camera and panel.
        SceneBasics s = new SceneBasics(typeof(DataLoader), typeof(GravityManager), typeof(ItemManager),
            typeof(GameScenePopupManager), typeof(GameSceneSound), typeof(HeartTimerActivator));
        // order is the SceneBasics root list itself, so anything appended to it joins the
        // activation sequence that s.Activate runs at the end.
        List<GameObject> order = s.roots;
        // Deactivates an object so its behaviours do not wake yet, then appends it to the
        // sequence. The object is returned so the call can be nested inside other calls.
        Func<GameObject, GameObject> later = go => { go.SetActive(false); order.Add(go); return go; };
        Func<Type, Component> manager = s.Manager;
        GameObject panel = s.panel;
        UIPanel effectPanel = ViewBuilder.Child<UIPanel>(s.uiRoot, "UIEffectPanel");
        ViewBuilder.Child<UIPanel>(s.uiRoot, "UIPopupPanel");
        GameObject popupPanel = ViewBuilder.Child<UIPanel>(s.uiRoot, "PopupPanel").gameObject;
        ViewBuilder.Child(panel, "UICharacterShowMissionPopup");
        ViewBuilder.Child<UIWidget>(panel, "SwitchArrows");

        // Background behind the board (GameCamera shakes "BackgroundImageParent/Texture").
        GameObject bgParent = s.Root("BackgroundImageParent");
        UITexture bgTexture = ViewBuilder.Child<UITexture>(bgParent, "Texture");

        // The board: a world of its own, away from the UI, seen by the orthographic game camera.
        // It is scaled like the UI root, so tile positions are in UI pixels.
        GameObject gameRoot = s.Root("Game Root");
        gameRoot.transform.position = new Vector3(100f, 0f, 0f);
        // With an orthographic size of 1 the camera sees 2 world units of height. Scaling the root
        // by 2 / ScreenHeight makes those 2 units span ScreenHeight local units, so a tile at
        // local y = ScreenHeight / 2 lands on the top edge of the view.
        gameRoot.transform.localScale = Vector3.one * (2f / SceneBasics.ScreenHeight);
        Camera gameCamera = ViewBuilder.Child<Camera>(gameRoot, "Game Camera");
        gameCamera.orthographic = true;
        gameCamera.orthographicSize = 1f;
        gameCamera.transform.localPosition = new Vector3(0f, 0f, -500f);
        gameCamera.nearClipPlane = 0.1f;
        gameCamera.farClipPlane = 100f;
        gameCamera.gameObject.AddComponent<GameCamera>();
        ViewBuilder.Child(gameRoot, "ShufflePoint");
        ViewBuilder.Child(gameRoot, "SkillStartPosition");
        ViewBuilder.Child(gameRoot, "EnemySkillStartPosition");
        GameLayerParents layers = ViewBuilder.Child<GameLayerParents>(gameRoot, "GameLayerParents");
        ViewBuilder.Fill(layers);

        InputController input = (InputController)manager(typeof(InputController));
        input.uiRoot = s.uiRoot.GetComponent<UIRoot>();
        input.camera = gameCamera;
        input.uiCamera = s.uiCamera;

        // HUD widgets; their behaviours wake after GameManager (BasicGamePanel reads it).
        UIManager ui = (UIManager)manager(typeof(UIManager));
        ui.dashboardPanelNormal = Dashboard(panel, "DashboardPanelNormal");
        ui.dashboardPanelBoss = Dashboard(panel, "DashboardPanelBoss");
        ui.dashboardPanelMatch = Dashboard(panel, "DashboardPanelMatch");
        ui.dashboardPanelMonster = Dashboard(panel, "DashboardPanelMonster");
        ui.uiEffectPanel = effectPanel;
        ui.uiBlockCollectEffectPrefab = ViewBuilder.Prefab<UIBlockCollectEffect>("UIBlockCollectEffect", e => Trail(e.gameObject));
        ui.uiBlockThrowEffectPrefab = ViewBuilder.Prefab<UIBlockThrowEffect>("UIBlockThrowEffect", e => Trail(e.gameObject));
        ui.uiDwarfCollectEffectPrefab = ViewBuilder.Prefab<UIDwarfCollectEffect>("UIDwarfCollectEffect", e => Trail(e.gameObject));
        ui.blockScoreEffectPrefab = ViewBuilder.Prefab<BlockScoreEffect>("BlockScoreEffect").gameObject;
        ui.uiBlockAttackMonsterBlockEffectPrefab = ViewBuilder.Prefab<UIBlockAttackMonsterBlockEffect>("UIBlockAttackMonsterBlockEffect");
        ui.uiHomingEffectPrefab = ViewBuilder.Prefab<UIHomingEffect>("UIHomingEffect");
        ui.uiMissionMatchEffectPrefab = ViewBuilder.Prefab<UIMissionMatchEffect>("UIMissionMatchEffect");
        ui.itemUseNotiEffect = ViewBuilder.Child<UIItemUseEffect>(panel, "ItemUseNotiEffect");
        ui.itemUseNotiEffect.gameObject.SetActive(false);
        ViewBuilder.Fill(ui.itemUseNotiEffect);
        ui.wickedPartyEffect = ViewBuilder.Child(panel, "WickedPartyEffect");
        ui.wickedPartyEffect.SetActive(false);
        // later runs before ScorePanel adds BasicGamePanel, so the component goes onto an inactive
        // object and its Awake waits. Both score panels get the same component and setup.
        ui.basicGamePanel = ScorePanel(later(ViewBuilder.Child(panel, "BasicGamePanel")));
        ui.tokenGamePanel = ScorePanel(later(ViewBuilder.Child(panel, "TokenGamePanel")));
        // The effect sits on a child; later queued its parent, and that parent is what gets
        // reordered after GameManager below.
        ui.skillReadyEffect = ViewBuilder.Child<UISkillReadyEffect>(later(ViewBuilder.Child(panel, "SkillReadyEffect")), "Effect");
        ViewBuilder.Fill(ui.skillReadyEffect);
        ViewBuilder.Fill(ui, "enemy", "uiRoot", "uiCamera", "gameCamera", "comboBlockSprite");
        // The boss: shown on boss stages, destroyed by UIManager on the others.
        ui.enemy = ViewBuilder.Child<Enemy>(later(ViewBuilder.Child(panel, "EnemyArea")), "Enemy");
        ViewBuilder.Fill(ui.enemy, "enemySkillStartPosition");

        manager(typeof(GameManager));
        // These three objects were queued before GameManager existed. Removing each and adding it
        // again moves it to the end of the list, so it wakes after GameManager. For the skill
        // effect the parent is moved, because later queued the parent.
        foreach (Component c in new Component[] { ui.basicGamePanel, ui.tokenGamePanel, ui.skillReadyEffect.transform.parent })
        {
            order.Remove(c.gameObject);
            order.Add(c.gameObject);
        }

        // Reads the stage from GameManager in Awake.
        GameBackgroundManager bgManager = (GameBackgroundManager)manager(typeof(GameBackgroundManager));
        bgManager.bgTexture = bgTexture;
        // One background texture, loaded from Resources while the scene is built.
        bgManager.textureList = new Texture[] { Resources.Load<Texture>("Textures/Background/bg_0") };
        ViewBuilder.Fill(bgManager);

        TileManager tileManager = (TileManager)manager(typeof(TileManager));
        tileManager.tileParent = layers.tileParent;
        tileManager.backgroundTileParent = layers.backgroundTileParent;
        tileManager.aimTileParent = layers.aimingTileParent;
        tileManager.bgTilePrefab = ViewBuilder.Prefab("BgTile", () => SpritePrefab("BgTile"));
        tileManager.aimAreaPrefab = ViewBuilder.Prefab("AimArea", () => SpritePrefab("AimArea"));
        tileManager.normalTilePrefab = TilePrefab<NormalTile>("Tile");
        tileManager.tilePrefab = tileManager.normalTilePrefab;
        tileManager.blankTilePrefab = TilePrefab<BlankTile>("BlankTile");
        tileManager.passTilePrefab = TilePrefab<PassTile>("PassTile");
        tileManager.edgeTilePrefab = TilePrefab<EdgeTile>("EdgeTile");
        tileManager.portalTilePrefab = TilePrefab<PortalTile>("PortalTile");

        BlockManager blockManager = (BlockManager)manager(typeof(BlockManager));
        blockManager.blockParent = layers.blockParent;
        // LinkBlockPrefabs only sets block fields that are still empty, so a block field linked
        // before this call is kept.
        LinkBlockPrefabs(blockManager);
        ViewBuilder.Fill(blockManager);

        manager(typeof(MatchMaker));
        manager(typeof(MissionManager));
        manager(typeof(MissionMatchManager));
        manager(typeof(EventBlockManager));
        manager(typeof(ComboManager));

        AimingManager aiming = (AimingManager)manager(typeof(AimingManager));
        // The explosion actor prefab carries its own throw and post-explosion effect prefabs, made
        // by the same helper as EffectManager's.
        aiming.explosionActorPrefab = ViewBuilder.Prefab<ExplosionActor>("ExplosionActor", a =>
        {
            a.blockThrowEffectPrefab = EffectPrefab(typeof(BlockThrowEffect), "BlockThrowEffect");
            a.blockThrowPostExplosionEffectPrefab = EffectPrefab(typeof(BombPostExplosiveEffect), "BombPostExplosionEffect");
        });
        aiming.decayActorPrefab = ViewBuilder.Prefab<DecayActor>("DecayActor");

        EffectManager effects = (EffectManager)manager(typeof(EffectManager));
        effects.effectParent = layers.effectParent;
        effects.effectSpritePrefab = ViewBuilder.Prefab<UISprite>("EffectSprite");
        // The break-effect asset starts with no entries.
        effects.effectScriptableObject = ScriptableObject.CreateInstance<BreakEffectScriptableObject>();
        effects.effectScriptableObject.dataList = new List<BreakEffectData>();
        LinkEffectPrefabs(effects);

        // HUD behaviours.
        UICombo combo = ViewBuilder.Child<UICombo>(later(ViewBuilder.Child(panel, "UICombo")), "Combo");
        ViewBuilder.Fill(combo);

        CharacterActor actor = ViewBuilder.Child<CharacterActor>(later(ViewBuilder.Child(panel, "CharacterActor")), "Actor");
        ViewBuilder.Fill(actor);
        RewardPrefabs.SkillParts(actor);
        // Comes after Fill and RewardPrefabs.SkillParts because it uses actor.skillButtonObject. A
        // click calls the actor's OnSkillButtonClicked.
        ViewBuilder.OnClick((UIButton)ViewBuilder.Add(actor.skillButtonObject, typeof(UIButton)), actor, "OnSkillButtonClicked");

        ItemUIComponent itemBar = ViewBuilder.Child<ItemUIComponent>(later(ViewBuilder.Child(panel, "ItemBar")), "ItemUIComponent");
        itemBar.sceneType = EItemUIType.GameItem;
        itemBar.unlockPopupSample = ItemUnlockPopupPrefab();
        // Three item buttons at x 0, 100 and 200; each click calls that button's
        // OnItemButtonClick.
        itemBar.itemButtonList = new ItemButton[3];
        for (int i = 0; i < itemBar.itemButtonList.Length; i++)
        {
            ItemButton b = ViewBuilder.Child<ItemButton>(itemBar.gameObject, "ItemButton" + i);
            b.transform.localPosition = new Vector3(100f * i, 0f, 0f);
            ViewBuilder.OnClick(ViewBuilder.Add(b.gameObject, typeof(UIButton)) as UIButton, b, "OnItemButtonClick");
            ViewBuilder.Fill(b);
            itemBar.itemButtonList[i] = b;
        }
        ViewBuilder.Fill(itemBar, "selectedTile");
        ItemUIManager itemUI = (ItemUIManager)manager(typeof(ItemUIManager));
        itemUI.itemUIComponent = itemBar;

        // ItemManager reaches this panel through SceneSingleton when a tile item is used, so this
        // is the instance it finds.
        SelectBlockPanel select = (SelectBlockPanel)manager(typeof(SelectBlockPanel));
        ViewBuilder.Fill(select, "selectedTile");

        TileTutorialManager tutorial = (TileTutorialManager)manager(typeof(TileTutorialManager));
        tutorial.uiShade = ViewBuilder.Child<UISprite>(panel, "UIShade");
        tutorial.gameShade = ViewBuilder.Child<UISprite>(layers.tutorialLayerParent, "GameShade");
        tutorial.uiPanel = panel.GetComponent<UIPanel>();
        tutorial.tutorialDialogueLayerPrefab = ViewBuilder.Prefab<TutorialDialogueLayer>("TutorialDialogueLayer");
        tutorial.tutorialGuideLayerPrefab = ViewBuilder.Prefab<TutorialGuideLayer>("TutorialGuideLayer");
        tutorial.tutorialTouchLayerPrefab = ViewBuilder.Prefab<TutorialTouchLayer>("TutorialTouchLayer");
        tutorial.tutorialBombShotLayerPrefab = ViewBuilder.Prefab<TutorialBombShootLayer>("TutorialBombShotLayer");

        // Options: exit and sound buttons.
        OptionPanel option = ViewBuilder.Child<OptionPanel>(later(ViewBuilder.Child(panel, "Option")), "OptionPanel");
        ViewBuilder.Button(option.gameObject, "ExitButton", option, "OnExitButtonClicked");
        ViewBuilder.Button(option.gameObject, "TipButton", option, "OnTipButtonClicked");
        OptionUIManager sound = ViewBuilder.Child<OptionUIManager>(option.gameObject, "OptionUIManager");
        ViewBuilder.Fill(sound);
        ViewBuilder.Button(sound.gameObject, "BgmButton", sound, "OnBgmButtonClicked");
        ViewBuilder.Button(sound.gameObject, "SfxButton", sound, "OnSfxButtonClicked");
        SocialPrefabs.Game(panel, ui.basicGamePanel);

        // Popups.
        GameScenePopupUIManager popups = (GameScenePopupUIManager)manager(typeof(GameScenePopupUIManager));
        popups.popupParentObject = popupPanel;
        LinkPopupPrefabs(popups);
        ShopPrefabs.LinkGame(popups, itemBar);

        ViewBuilder.Fill(s.Transition());

        // Must stay last: activation runs the Awake methods, and these read the fields linked
        // above.
        s.Activate();
    }

    // ------------------------------------------------------------------ prefabs

    static GameObject SpritePrefab(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<UISprite>();
        return go;
    }

    /// <summary>
    /// A tile: its sprite, swamp and collect children, a sphere collider for its radius and a box
    /// collider of the tile's size that the input ray hits. Names contain "Tile" for the input
    /// filter.
    /// </summary>
    static T TilePrefab<T>(string name) where T : Tile
    {
        return ViewBuilder.Prefab<T>(name, tile =>
        {
            tile.collider = tile.gameObject.AddComponent<SphereCollider>();
            BoxCollider box = tile.gameObject.AddComponent<BoxCollider>();
            box.size = new Vector3(Tile.width, Tile.height, 1f);
            // Only normal and portal tiles get a UILabel on the tile object itself.
            if (tile is NormalTile || tile is PortalTile) tile.gameObject.AddComponent<UILabel>();
            EdgeTile edge = tile as EdgeTile;
            if (edge != null)
            {
                edge.dropObject = ViewBuilder.Child(edge.gameObject, "dropObject");
                ViewBuilder.Child<UISprite>(edge.dropObject, "Sprite");
            }
        });
    }

    /// <summary>
    /// Every public block field of BlockManager (BlockManager finds its prefabs by reflection over
    /// them), the container, the add-on and the glow effects.
    /// </summary>
    static void LinkBlockPrefabs(BlockManager blockManager)
    {
        // Only public instance fields are scanned. A field is filled when its type is a Block
        // subclass or one of the four listed types, is not abstract (an abstract type cannot be
        // added as a component), and still holds no object. The prefab takes the field type's
        // name, so a field typed X gets a prefab named X.
        foreach (FieldInfo f in typeof(BlockManager).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type t = f.FieldType;
            bool isPrefab = typeof(Block).IsAssignableFrom(t) || t == typeof(BlockContainer) || t == typeof(BlockAddon)
                || t == typeof(BombBlockGlowEffect) || t == typeof(BombBlockFrontGlowEffect);
            // The cast to UnityEngine.Object uses Unity's null test, so a destroyed object also
            // counts as empty.
            if (!isPrefab || t.IsAbstract || f.GetValue(blockManager) as UnityEngine.Object != null) continue;
            f.SetValue(blockManager, ViewBuilder.Prefab(t, t.Name, c =>
            {
                Block block = c as Block;
                if (block != null)
                {
                    // The widget is a child, as Block.SpriteEnabled hides all widgets in the block
                    // (GetComponentsInChildren) and must not deactivate the block itself.
                    block.sprite = ViewBuilder.Child<UISprite>(c.gameObject, "sprite");
                    block.widget = ViewBuilder.Child<UIWidget>(c.gameObject, "widget");
                    // Points per destroyed block (MissionManager adds point * Score).
                    block.point = 10;
                }
                ViewBuilder.Fill(c, "widget", "widgets");
                BombBlockGlowEffect glow = c as BombBlockGlowEffect;
                // Each glow effect gets its own scriptable asset with an empty color list.
                if (glow != null) { glow.scriptable = ScriptableObject.CreateInstance<BombBlockGlowScriptableObject>(); glow.scriptable.list = new List<Color>(); }
            }));
        }
    }

    /// <summary>
    /// EffectManager's effect prefabs with the component its code takes from each.
    /// </summary>
    static void LinkEffectPrefabs(EffectManager e)
    {
        var types = new Dictionary<string, Type>
        {
            { "explosiveBombBoomEffectPrefab", typeof(ExplosiveBombBoomEffect) },
            { "normalBlockEffectPrefab", typeof(BlockBreakEffect) },
            { "carpetArrowEffectPrefab", typeof(CarpetArrowEffect) },
            { "carpteSquareEffectPrefab", typeof(CarpetEffect) },
            { "blockDamageWhiteEffectPrefab", typeof(BlockDamageWhiteEffect) },
            { "breakEffectPrefab", typeof(BreakEffect) },
            { "matchPotSquirtEffectPrefab", typeof(BreakEffect) },
            { "flowerBloomEffectPrefab", typeof(BlockCreateEffect) },
            { "itemHammerEffectPrefab", typeof(InGameSelectBlockItemEffect) },
            { "itemRollipopEffectPrefab", typeof(InGameSelectBlockItemEffect) },
            { "rainbowTrailEffectPrefab", typeof(CarpetRainbowTrail) },
            { "bombCreateEffectPrefab", typeof(BombCreateEffect) },
            { "carpetCreateEffectPrefab", typeof(BombCreateEffect) },
            { "decayParticlePrefab", typeof(DecayParticle) },
            { "decayChangeEffectPrefab", typeof(DecayChangeEffect) },
            { "decayBlockBreakEffectPrefab", typeof(DecayBlockBreakEffect) },
            { "magicCircleEffectPrefab", typeof(MagicCircleEffect) },
            { "carpetBoomLineEffectPrefab", typeof(ComboBoomLineEffect) },
            { "consumeEffectPrefab", typeof(ConsumeEffect) },
            { "blockThrowEffectPrefab", typeof(BlockThrowEffect) },
            { "collectTileEnabledEffectPrefab", typeof(CollectTileEnabledEffect) },
            { "bombPostExplosionEffectPrefab", typeof(BombPostExplosiveEffect) },
        };
        foreach (FieldInfo f in typeof(EffectManager).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.FieldType != typeof(GameObject) || !f.Name.EndsWith("Prefab")) continue;
            // Upper-cases the first letter and drops the six-letter Prefab suffix:
            // "breakEffectPrefab" (17 characters) gives 'B' + Substring(1, 10), which is
            // "BreakEffect".
            string name = char.ToUpper(f.Name[0]) + f.Name.Substring(1, f.Name.Length - 7);
            Type t;
            // A field missing from the table leaves t null, and EffectPrefab then makes a plain
            // object with a Sprite child. Fields that are not GameObject, or whose names do not
            // end in Prefab, are left as they were.
            types.TryGetValue(f.Name, out t);
            f.SetValue(e, EffectPrefab(t, name));
        }
    }

    /// <summary>
    /// An effect object with its component (if any) and the renderer (first child too) whose
    /// render queue the managers set.
    /// </summary>
    static GameObject EffectPrefab(Type type, string name)
    {
        return ViewBuilder.Prefab(name, () =>
        {
            GameObject go = new GameObject(name);
            Trail(go);
            Trail(ViewBuilder.Child(go, "Particle"));
            // Break effects size their own sprite arrays.
            if (type != null) ViewBuilder.Fill(ViewBuilder.Add(go, type), "sprites", "energeSprites");
            else ViewBuilder.Child<UISprite>(go, "Sprite");
            return go;
        });
    }

    static void Trail(GameObject go)
    {
        // Unity allows one Renderer per GameObject, so the TrailRenderer is added only when none
        // is there yet.
        if (go.GetComponent<Renderer>() == null) go.AddComponent<TrailRenderer>();
    }

    static DashboardPanel Dashboard(GameObject parent, string name)
    {
        DashboardPanel d = ViewBuilder.Child<DashboardPanel>(parent, name);
        d.uiMissionTargetList = new List<UIMissionTarget>();
        // Four mission targets per dashboard, at x 0, 100, 200 and 300. Every dashboard is
        // returned inactive.
        for (int i = 0; i < 4; i++)
        {
            UIMissionTarget t = ViewBuilder.Child<UIMissionTarget>(d.gameObject, "UIMissionTarget" + i);
            t.transform.localPosition = new Vector3(100f * i, 0f, 0f);
            ViewBuilder.Fill(t);
            d.uiMissionTargetList.Add(t);
        }
        ViewBuilder.Fill(d, 3);
        d.gameObject.SetActive(false);
        return d;
    }

    static BasicGamePanel ScorePanel(GameObject go)
    {
        BasicGamePanel p = go.AddComponent<BasicGamePanel>();
        ViewBuilder.Fill(p, 3);
        // Score gauge per star band (fill range and arrow angle range), as set in the inspector.
        p.fillAmounts = new[] { new Vector2(0f, 0.33f), new Vector2(0.33f, 0.66f), new Vector2(0.66f, 1f), new Vector2(1f, 1f) };
        // Index by index these pair with the fill ranges above. Band 1 has fill 0.33 to 0.66 and
        // arrow angles 30 to -30 degrees. The last band holds both at their ends, fill 1 and angle
        // -90.
        p.fillArrowAngles = new[] { new Vector2(90f, 30f), new Vector2(30f, -30f), new Vector2(-30f, -90f), new Vector2(-90f, -90f) };
        p.gearsT = new[] { 6, 6, 6 };
        return p;
    }

    /// <summary>
    /// The popup of an item bar (game and start popup) for a newly unlocked item.
    /// </summary>
    public static ItemUnlockPopup ItemUnlockPopupPrefab()
    {
        return ViewBuilder.Prefab<ItemUnlockPopup>("ItemUnlockPopup", p =>
        {
            // All three buttons call okButtonClicked and are stored in okButton, buttonBig and
            // buttonSmall. The ads button is a WatchAdsButton child set by field name.
            PopupButtons(p, "okButton:okButtonClicked", "buttonBig:okButtonClicked", "buttonSmall:okButtonClicked");
            ViewBuilder.Set(p, "watchAdsButton", ViewBuilder.Child<WatchAdsButton>(p.gameObject, "watchAdsButton"));
        });
    }

    /// <summary>
    /// A popup prefab: the popup component, its widgets, and a button for each handler its code
    /// names, as the prefab's inspector wired them.
    /// </summary>
    public static T PopupPrefab<T>(string name, params string[] handlers) where T : MonoBehaviour
    {
        return PopupPrefab<T>(name, null, handlers);
    }

    public static T PopupPrefab<T>(string name, Action<T> setup, params string[] handlers) where T : MonoBehaviour
    {
        return ViewBuilder.Prefab<T>(name, p =>
        {
            // setup runs after PopupButtons, so it can use the button fields that the handler
            // strings linked.
            PopupButtons(p, handlers);
            if (setup != null) setup(p);
        });
    }

    /// <summary>
    /// Result popups count their score and coins up on labels that carry a rolling number.
    /// </summary>
    static void RollingLabels(ResultPopup p)
    {
        foreach (string field in new[] { "successScoreLabel", "moneyLabel" })
        {
            // Each label is a child named after the field it fills, and a UIRollingNumberLabel is
            // added to it for the counting.
            UILabel label = ViewBuilder.Child<UILabel>(p.gameObject, field);
            ViewBuilder.Fill(label.gameObject.AddComponent<UIRollingNumberLabel>());
            ViewBuilder.Set(p, field, label);
        }
    }

    /// <summary>
    /// The success view holds its own buttons and ResultNextButton, so the failure view hides them.
    /// </summary>
    static void ResultViews(ResultPopup p)
    {
        // Needs PopupButtons to have run first: successNextButton and successRetryButton are
        // linked by the result handler strings, then moved under successObject here. Used for both
        // the normal and the hard result popup.
        RollingLabels(p);
        p.successObject = ViewBuilder.Child(p.gameObject, "successObject");
        p.successNextButton.transform.parent = p.successObject.transform;
        p.successRetryButton.transform.parent = p.successObject.transform;
        ViewBuilder.Child<ResultNextButton>(p.successObject, "ResultNextButton").gameObject.AddComponent<BoxCollider>();
    }

    /// <summary>
    /// "method" gets a button of that name; "field:method" links the button to that field too.
    /// </summary>
    public static void PopupButtons(MonoBehaviour p, params string[] handlers)
    {
        p.gameObject.layer = LayerMask.NameToLayer("UI");
        foreach (string h in handlers)
        {
            // The part before the colon names both the button and the field, and the last part
            // names the handler. "successNextButton:nextButtonTouched" makes a button
            // successNextButton that calls nextButtonTouched and stores it in the field
            // successNextButton. "closeButtonTouched" makes a button of that same name and stores
            // nothing. The named field must exist on the popup's type, since its FieldType is read
            // without a check.
            string[] parts = h.Split(':');
            UIButton button = ViewBuilder.Button(p.gameObject, parts[0], p, parts[parts.Length - 1]);
            if (parts.Length > 1)
            {
                FieldInfo f = p.GetType().GetField(parts[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A GameObject field gets the button's object; any other field gets the UIButton
                // itself.
                ViewBuilder.Set(p, parts[0], f.FieldType == typeof(GameObject) ? (object)button.gameObject : button);
            }
        }
    }

    // Popups of both the map and the game scene.
    public static BuyCompletePopup BuyCompletePopupPrefab() { return PopupPrefab<BuyCompletePopup>("BuyCompletePopup", "closeButtonClicked"); }

    public static FreeLifePopup FreeLifePopupPrefab() { return PopupPrefab<FreeLifePopup>("FreeLifePopup", "OnGetButtonClicked"); }

    static void LinkPopupPrefabs(GameScenePopupUIManager m)
    {
        // The mission and status popups get no buttons.
        m.gameMissionPopupSample = PopupPrefab<GameMissionPopup>("GameMissionPopup").gameObject;
        m.gameResultStatusPopupSample = PopupPrefab<GameResultStatusPopup>("GameResultStatusPopup").gameObject;
        m.buyCompletePopupSample = BuyCompletePopupPrefab().gameObject;
        // The normal and the hard result popup share these handlers and ResultViews; only their
        // prefab names differ.
        string[] result = { "successNextButton:nextButtonTouched", "closeButtonTouched", "successRetryButton:retryWhenSuccessButtonTouched", "retryWhenFailButtonTouched", "shareButton:ShareCheckButtonClicked" };
        m.gameResultPopupSample = PopupPrefab<ResultPopup>("ResultPopup", ResultViews, result);
        m.gameResultHardPopupSample = PopupPrefab<ResultPopup>("ResultHardPopup", ResultViews, result);
        m.starStageResultPopupPrefab = PopupPrefab<StarStageResultPopup>("StarStageResultPopup", RollingLabels, "OnCloseButtonClicked", "OnRetryButtonClicked");
        string[] outGame = { "popupRetryClicked", "popupOKClicked", "closeButtonClicked", "bgmButtonClicked", "sfxButtonClicked" };
        m.outGamePopupSample = PopupPrefab<OutGamePopup>("OutGamePopup", outGame);
        // The star-stage variant uses the star-stage retry and OK handlers and keeps the other
        // three.
        m.outGameStarStagePopupPrefab = PopupPrefab<OutGamePopup>("OutGameStarStagePopup", "popupRetryClickedForStarStage", "popupOKClickedForStarStage", "closeButtonClicked", "bgmButtonClicked", "sfxButtonClicked");
        m.buyMoreChancePopupSample = ShopPrefabs.BuyMoreChancePopup<BuyMoreChancePopup>("BuyMoreChancePopup");
        m.starStageBuyMoreChancePopupSample = ShopPrefabs.BuyMoreChancePopup<StarStageBuyMoreChancePopup>("StarStageBuyMoreChancePopup");
        m.stageRankPopupSample = MapSceneBuilder.StageRankPopupPrefab();
        m.gameStartPopupSample = MapSceneBuilder.GameStartPopupPrefab("GameStartPopup");
        m.gameStartHardPopupSample = MapSceneBuilder.GameStartPopupPrefab("GameStartHardPopup");
        m.characterSelectPopupSample = MapSceneBuilder.CharacterSelectPopupPrefab();
        m.guidePopupPrefab = PopupPrefab<GuidePopup>("GuidePopup", "okButton:okButtonClicked");
        m.freeLifePopupPrefab = FreeLifePopupPrefab();
        m.inviteFriendPopupPrefab = SocialPrefabs.InviteFriendsPopupPrefab();
        m.buyCharacterSkillPopupSample = RewardPrefabs.BuyCharacterSkillPopup();
        m.characterCollectPopupSample = RewardPrefabs.CharacterCollectPopup();
    }
}
