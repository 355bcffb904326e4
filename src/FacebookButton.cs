/*
 * Makes one button log in to or out of Facebook and shows the login state on its label. Start
 * shows the gem reward badge for users who have never logged in before, then rechecks the login
 * state every frame for three seconds. A click shows the loading indicator and calls
 * FacebookManager. The connected and disconnected notifications hide the indicator again and
 * update the label; they are registered in Awake and removed only in OnDestroy. When
 * _isChangeLabel is false, the button hides itself once logged in instead of changing its label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 페이스북 버튼에 붙이는 스크립트
/// 버튼 누를때 로그인 및 로그 아웃 시킴
/// </summary>
public class FacebookButton : MonoBehaviour
{
    public GameObject alertPopupSample;
    public GameObject reachabilityPopupSample;

    public bool _isConnectionNotify = false;            // 연결 했을 때, 팝업 보여줌
    public bool _isChangeLabel = true;                  // 로그인 x 연결하기, 로그인 o 연결끊기
    public UILabel labelButton;
    public GameObject loadingObject;

    public bool isFacebokkLogin = false;                // facebook login 상태 : facebookmanager에서 가져올수 있음.
    public GameObject loginBonusObject;
    public UILabel labelLoginReward;

    [SerializeField]
    public E_FACEBOOK_BTN_POS ePosition = E_FACEBOOK_BTN_POS.UNKNOWN;

    public enum E_FACEBOOK_BTN_POS
    {
        UNKNOWN = 0,
        INTRO_SCENE = 1,
        POPUP_OPTION = 2,
        MAP_SCENE = 3,
        POPUP_LEADERBOARD = 4,
        POPUP_STAGE_RANKING = 5,
    }

    void Start()
    {
        // 보상 아이템 오브젝트 표시
        if (loginBonusObject != null)
        {
            if (UserDataManager.Instance.AlreadyFacebookLoginUser)
            {
                loginBonusObject.SetActive(false);
            }
            else
            {
                loginBonusObject.SetActive(true);
                labelLoginReward.text = string.Format("x{0}", Config.FACEBOOK_REWARD_GEM);
            }
        }

        isFacebokkLogin = FacebookManager.Instance.IsLogin();
        StartCoroutine(CheckFacebookLoginCoroutine());
    }

    /// <summary>
    /// 현재 페이스북 로그인 상태를 체크해서 라벨에 직접 출력함
    /// </summary>
    private void CheckFacebookStatus()
    {
        isFacebokkLogin = FacebookManager.Instance.IsLogin();
        if (!FacebookManager.Instance.IsLogin())
        {
            if (labelButton != null)
            {
                string connectStr = Localization.Get("facebook_connect");
                labelButton.text = connectStr;
            }

        }
        else
        {
            // With _isChangeLabel off, a logged-in button hides itself entirely instead of showing
            // the disconnect text.
            if (_isChangeLabel == false)
            {
                gameObject.SetActive(false);
            }
            else if (labelButton != null)
            {
                string disConnectStr = Localization.Get("facebook_disconnect");
                labelButton.text = disConnectStr;
            }
        }
    }

    void Awake()
    {
        NotificationCenter.Instance.AddObserver(OnFacebookConnected, Message.FacebookConnected);
        NotificationCenter.Instance.AddObserver(OnFacebookDisconnected, Message.FacebookDisconnected);
    }

    void OnDestroy()
    {
        if (NotificationCenter.Instance != null)
        {
            NotificationCenter.Instance.RemoveObserver(OnFacebookConnected);
            NotificationCenter.Instance.RemoveObserver(OnFacebookDisconnected);
        }
    }

    void OnClick()
    {
        // When offline, a click only shows the reachability popup and never shows the loading
        // indicator.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (reachabilityPopupSample != null)
            {
                GameObject popup = NGUITools.AddChild(UIPanelFinder.Panel.gameObject, reachabilityPopupSample);
            }
            return;
        }

        // The indicator replaces the label until a connected or disconnected notification swaps
        // them back.
        if (loadingObject != null)
        {
            loadingObject.SetActive(true);
            if (labelButton != null)
                labelButton.gameObject.SetActive(false);
        }

        if (!FacebookManager.Instance.IsLogin())
        {
            // isFacebokkLogin keeps Login's return value; the label changes only through the
            // notifications.
            isFacebokkLogin = FacebookManager.Instance.Login();
        }
        else
        {
            FacebookManager.Instance.Logout();
        }
    }

    private void ShowConnectionSuccessPopup()
    {
        if (alertPopupSample != null)
        {
            GameObject popup = NGUITools.AddChild(UIPanelFinder.Panel.gameObject, alertPopupSample);
        }
    }

    /// <summary>
    /// Polls for three seconds of accumulated frame time, catching a login state that settles after
    /// Start. Unity stops the coroutine if the object is deactivated, including when
    /// CheckFacebookStatus deactivates it.
    /// </summary>
    IEnumerator CheckFacebookLoginCoroutine()
    {
        float accumTime = 0;
        while (accumTime < 3)
        {
            accumTime += Time.deltaTime;

            CheckFacebookStatus();
            yield return null;
        }
    }

    /// <summary>
    /// result must be present in userInfo as a bool. The indicator is cleared on failure too, but
    /// in that case the label text stays as it was.
    /// </summary>
    protected void OnFacebookConnected(Notification notification)
    {
        bool result = (bool)notification.userInfo["result"];

        if (loadingObject != null)
        {
            loadingObject.SetActive(false);
            if (labelButton != null)
                labelButton.gameObject.SetActive(true);
        }

        if (result == true)
        {
            if (alertPopupSample != null && _isConnectionNotify)
            {
                // The popup appears 0.1 s later through Invoke, and only when _isConnectionNotify
                // is set.
                Invoke(nameof(ShowConnectionSuccessPopup), 0.1f);
            }

            if (_isChangeLabel == true)
            {
                if (!FacebookManager.Instance.IsLogin())
                {
                    if (labelButton != null)
                    {
                        string connectStr = Localization.Get("facebook_connect");
                        labelButton.text = connectStr;
                    }

                }
                else
                {
                    if (labelButton != null)
                    {
                        string disConnectStr = Localization.Get("facebook_disconnect");
                        labelButton.text = disConnectStr;
                    }
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    protected void OnFacebookDisconnected(Notification notification)
    {
        Debug.Log("FacebookButton::OnFacebookDisconnected");

        if (_isChangeLabel == true)
        {
            Debug.Log("FacebookButton::OnFacebookDisconnected _isChangeLabel is true");

            if (loadingObject != null)
            {
                loadingObject.SetActive(false);
                if (labelButton != null)
                    labelButton.gameObject.SetActive(true);

                Debug.Log("FacebookButton::OnFacebookDisconnected - step 1");
            }

            if (labelButton != null)
            {
                string connectStr = Localization.Get("facebook_connect");
                labelButton.text = connectStr;
            }
        }
        else
        {
            Debug.Log("FacebookButton::OnFacebookDisconnected _isChangeLabel is f");
            // Reactivates a button that hid itself on login. The observer is removed only in
            // OnDestroy, so it is still registered while the object is inactive.
            gameObject.SetActive(true);
        }
    }
}
