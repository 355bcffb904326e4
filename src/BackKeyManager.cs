/*
 * Sends the device back key (Escape) to a handler chosen from the active scene's name, and keeps a
 * single instance of itself alive across scene loads. On each level load it picks the Intro, Map
 * or Game handler and caches the scene components that handler reads; Update then calls whatever
 * handler is set. The Map and Game handlers check in a fixed priority order and close the topmost
 * open layer first, such as an ad, a popup, the roulette or the top menu. Only when nothing is
 * open does the key leave the scene. Closing a popup by its type is done by MoveOutInMap and
 * MoveOutInGame.
 */
using UnityEngine;
using System;

public class BackKeyManager : MonoBehaviour
{
    System.Action BackKeyAction;

    MapPlateDraggable mapPlate;
    MapSceneUIButtonHandler mapSceneUIButtonHandler;
    RouletteButton rouletteButton;
    OptionPanel optionPanel;
    FacebookNativeAds facebookNativeAd;

    void Awake()
    {
        // A second copy appears when a scene that contains this object loads again; the newcomer
        // destroys itself at once, so only the first instance handles the key and persists.
        BackKeyManager[] objs = FindObjectsOfType<BackKeyManager>();
        if (objs.Length > 1)
        {
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    void OnLevelWasLoaded(int level)
    {
        string levelName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        // Scene names are matched with Contains and tested in this order, so a name holding both
        // "Intro" and "Map" gets the intro handler. A scene that matches none of the names clears
        // the handler, and Escape then does nothing there.
        if (levelName.Contains("Intro"))
        {
            BackKeyAction = IntroSceneBackKeyAction;
        }
        else if (levelName.Contains("Map"))
        {
            BackKeyAction = MapSceneBackKeyAction;

            mapPlate = FindObjectOfType<MapPlateDraggable>();
            mapSceneUIButtonHandler = FindObjectOfType<MapSceneUIButtonHandler>();
            rouletteButton = FindObjectOfType<RouletteButton>();
            optionPanel = null;
            // The ad reference stays null until the ad-enabled notification arrives and the
            // handler at the bottom stores it.
            SceneSingleton<NotificationCenter>.Instance.AddObserver(On_FacebookNativeAd_Enabled, Message.FacebookNativeAd_Enabled);
        }
        else if (levelName.Contains("Game"))
        {
            BackKeyAction = GameSceneBackKeyAction;

            // References left from the map scene are cleared here so the map handler's objects are
            // never read from a game scene.
            optionPanel = FindObjectOfType<OptionPanel>();
            mapPlate = null;
            mapSceneUIButtonHandler = null;
            rouletteButton = null;
            facebookNativeAd = null;
        }
        else
        {
            BackKeyAction = null;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (BackKeyAction != null)
            {
                BackKeyAction.Invoke();
            }
        }
    }

    void IntroSceneBackKeyAction()
    {
        Debug.Log("IntroSceneBackKeyAction");
        Application.Quit();
    }

    void MapSceneBackKeyAction()
    {
        Debug.Log("MapSceneBackKeyAction");

        // Each branch is one priority level. An active slave-type ad closes first, then the scene
        // popup, then the global popup, then the roulette's collect popup before the roulette
        // itself, then the top menu. rouletteButton and mapSceneUIButtonHandler are read without
        // null checks, so every Map scene must contain them.
        if (facebookNativeAd != null && facebookNativeAd.gameObject.activeSelf && facebookNativeAd.type == FacebookNativeAds.Type.Slave)
        {
            facebookNativeAd.OnCloseButtonClicked();
        }
        else if (SceneSingleton<MapScenePopupUIManager>.Instance.currentAppearedPopup != null)
        {
            MoveOutInMap(SceneSingleton<MapScenePopupUIManager>.Instance.currentAppearedPopup);
        }
        else if (PopupManager.Instance.currentAppearedPopup != null)
        {
            MoveOutInMap(PopupManager.Instance.currentAppearedPopup);
        }
        else if (rouletteButton.roulettePanel.gameObject.activeSelf && rouletteButton.roulettePanel.collectPopup.activeSelf)
        {
            rouletteButton.roulettePanel.OnOkButtonClicked();  // 아이템 뽑고 있을 때
        }
        else if (rouletteButton.roulettePanel.gameObject.activeSelf)
        {
            rouletteButton.roulettePanel.OnCloseButtonClicked();
        }
        else if (mapSceneUIButtonHandler.isTopMenuShow)
        {
            mapSceneUIButtonHandler.HideTopMenuContainer();
        }
        else
        {
            SceneTransformManager.MoveScene("Mobile_Intro");
        }
    }

    void GameSceneBackKeyAction()
    {
        Debug.Log("GameSceneBackKeyAction");

        GameManager.GameState state = SceneSingleton<GameManager>.Instance.newState;

        // While the game is paused or the mission popup is up, the key is ignored even if another
        // popup is showing.
        if (state == GameManager.GameState.Pause || state == GameManager.GameState.MissionPopup)  // 옵션, 미션 팝업일 때
        {
            return;
        }
        else if (ItemUnlockPopup.currentItemUnlockPopup != null)
        {
            ItemUnlockPopup.currentItemUnlockPopup.backkeyClicked();
        }
        else if (SceneSingleton<GameScenePopupUIManager>.Instance.currentAppearedPopup != null)
        {
            MoveOutInGame(SceneSingleton<GameScenePopupUIManager>.Instance.currentAppearedPopup);
        }
        else if (state == GameManager.GameState.GameFail)  // 실패했을 때
        {
            return;
        }
        else if (optionPanel != null)
        {
            optionPanel.OnExitButtonClicked();
        }
    }

    void MoveOutInMap(PopupBase popup)
    {
        if (popup is CharacterUpgradePopup)
        {
            CharacterUpgradePopup p = popup as CharacterUpgradePopup;
            // A child popup gets the key first. The detail popup's close returns true when it used
            // the key; otherwise the upgrade popup closes as well. An open level-up popup always
            // uses the key. Because of the else, the level-up popup is not checked while a detail
            // popup exists.
            if (p.characterDetailPopup != null)
            {
                if (p.characterDetailPopup.OnCloseButttonClicked())
                {
                    return;  // back key event 소모.
                }
            }
            else if (p.characterLevelUpPopup != null)
            {
                p.characterLevelUpPopup.OnCloseButtonClicked();
                return;  // back key event 소모.
            }

            p.CloseButtonClicked();
            popup.MoveOut(true);
        }
        else if (popup is DailyBonusPopup)
        {
            // These popups are not slid out. Their own button action runs instead, so the reward
            // is taken as if the button had been tapped.
            DailyBonusPopup p = popup as DailyBonusPopup;
            p.currentCell.getButtonClicked();
        }
        else if (popup is CharacterCollectPopup)
        {
            CharacterCollectPopup p = popup as CharacterCollectPopup;
            p.OnCollectButtonClicked();
        }
        else
        {
            popup.MoveOut(true);
        }
    }

    void MoveOutInGame(PopupBase popup)
    {
        if (popup is ResultPopup)
        {
            // The result popup runs its close-button logic before it slides out.
            ResultPopup p = popup as ResultPopup;
            p.closeButtonTouched();
            popup.MoveOut(true);
        }
        else if (popup is CharacterCollectPopup)
        {
            CharacterCollectPopup p = popup as CharacterCollectPopup;
            p.OnCollectButtonClicked();
        }
        else
        {
            popup.MoveOut(true);
        }
    }

    void On_FacebookNativeAd_Enabled(Notification notification)
    {
        // Only the latest ad reference is kept; MapSceneBackKeyAction checks that it is active and
        // of slave type before closing it.
        facebookNativeAd = (FacebookNativeAds)notification.userInfo["facebookNativeAd"];
    }
}
