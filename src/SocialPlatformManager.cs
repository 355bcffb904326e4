/*
 * Starts a Flurry analytics session on wake-up and chooses the Android social backend from the
 * device type. It then activates that backend, signs the local user in and exposes leaderboard,
 * achievement and report calls through UnityEngine.Social. Awake must run before
 * InitSocialPlatform, because the choice is kept in the static androidPlatformType that
 * InitSocialPlatform reads.
 */
using UnityEngine;
using Analytics;

/// <summary>
/// 플랫폼에 따라서 social platform를 활성화/비활성화 처리하는 것이 중요함.
/// </summary>
public class SocialPlatformManager : Singleton<SocialPlatformManager>
{
	public UnityEngine.SocialPlatforms.ISocialPlatform activePlatform; 
    
	public static string FLURRY_IOS_KEY= "YOUR_FLURRY_IOS_KEY";
    public static string FLURRY_GOOGLE_KEY = "YOUR_FLURRY_GOOGLE_KEY";
    public static string FLURRY_AMAZON_KEY = "YOUR_FLURRY_AMAZON_KEY";

    public static AndroidPlatformType androidPlatformType;

    void Awake()
	{ 
        string iosKey = FLURRY_IOS_KEY;
        string androidKey = "andriod key temp";

        // GameCircle is chosen when Utility.IsAmazonDevice is true and Google Play Games
        // otherwise; the iOS key is passed unchanged in both cases.
        if (Utility.IsAmazonDevice)
        {
            androidPlatformType = AndroidPlatformType.GameCircle;
            androidKey = FLURRY_AMAZON_KEY;
        }
        else
        {
            androidPlatformType = AndroidPlatformType.PlayGames;
            androidKey = FLURRY_GOOGLE_KEY;
        }

        MonoSingleton<Flurry>.Instance.StartSession(iosKey, androidKey);
    }

    /// <summary>
    /// True whenever activePlatform and its localUser are both non-null; the localUser's
    /// authenticated flag is not read.
    /// </summary>
    public bool IsPlayerAuthenticated
    {
        get
        {
            if (null != activePlatform && null != activePlatform.localUser)
            {
                return true;
            }

            return false;
        }
    }

    public void InitSocialPlatform()
    {
        if (androidPlatformType == AndroidPlatformType.PlayGames)
        {
            GooglePlayGames.PlayGamesPlatform.Activate();
        }
        else if (androidPlatformType == AndroidPlatformType.GameCircle)
        {
            // A new GameObject gets a GameCircleManager child through NGUITools before
            // GameCircleSocial is made the active Social platform.
            GameObject go = new GameObject("GameCircleManager");

            NGUITools.AddChild<GameCircleManager>(go);

            UnityEngine.Social.Active = GameCircleSocial.Instance;
        }

        // Sign-in is requested for either backend, and its result reaches only
        // DefaultAuthenticateCallback, which just logs it.
        UnityEngine.Social.localUser.Authenticate(DefaultAuthenticateCallback);
    }
    #region AchievementUI & LeaderboardUI
    public void ShowLeaderboardUI()
    {
        // When not signed in, the board opens only if a fresh sign-in succeeds; a failed sign-in
        // shows nothing.
        if(UnityEngine.Social.localUser.authenticated)
        {
            UnityEngine.Social.ShowLeaderboardUI();
        }
        else
        {
            UnityEngine.Social.localUser.Authenticate(success =>
            {
                if (success)
                {
                    UnityEngine.Social.ShowLeaderboardUI();
                }
                else
                {
                }
            });
        }
    }

    public void ShowAchievementUI()
    {
        // Same sign-in-then-show flow as the leaderboard.
        if(UnityEngine.Social.localUser.authenticated)
        {
            UnityEngine.Social.ShowAchievementsUI();
        }
        else
        {
            UnityEngine.Social.localUser.Authenticate(success =>
            {
                if (success)
                {
                    UnityEngine.Social.ShowAchievementsUI();
                }
                else
                {
                }
            });
        }
    }
    #endregion

    public void ReportProgress(string id, float value)
    {
        // Null or empty ids are ignored without a call; otherwise the outcome is only logged, so
        // callers get no success signal.
        if(false == string.IsNullOrEmpty(id))
        {
            UnityEngine.Social.ReportProgress(id, value, success =>
            {
                if(success)
                {
                    Debug.Log("SocialPlatformManager.ReportProgress Complete");
                    Debug.Log(string.Format("id : {0} - percent : {1}", id, value));
                }
                else
                {
                    Debug.LogWarning("SocialPlatformManager.ReportProgress Fail");
                    Debug.Log(string.Format("id : {0} - percent : {1}", id, value));
                }
            });
        }
    }

    public void ReportScore(int value, string id)
    {
        // Same rules as ReportProgress, except the score comes first here and the id second.
        if (false == string.IsNullOrEmpty(id))
        {
            UnityEngine.Social.ReportScore(value, id, success =>
            {
                if (success)
                {
                    Debug.Log("SocialPlatformManager.ReportScore Complete");
                    Debug.Log(string.Format("id : {0} - value : {1}", id, value));
                }
                else
                {
                    Debug.LogWarning("SocialPlatformManager.ReportScore Fail");
                    Debug.Log(string.Format("id : {0} - value : {1}", id, value));
                }
            });
        }
    }

    public void DefaultAuthenticateCallback(bool success)
	{
		if(success)
		{
			Debug.Log("SocialPlatform Authenticate Complete");
		}
		else
		{
			Debug.LogWarning("SocialPlatform Authenticate Fail");
		}
	}
}
