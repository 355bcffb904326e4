/*
 * Picks one leaderboard ID when the component wakes, based on Utility.IsAmazonDevice, and forwards
 * star-count submissions with that ID to SocialPlatformManager. The two callbacks only log success
 * or failure.
 */
using UnityEngine;

public class LeaderboardManager : Singleton<LeaderboardManager>
{
	public static string leaderboard_id = string.Empty;
	
	public static string leaderboard_id_google = @"YOUR_GOOGLE_LEADERBOARD_ID";
	public static string leaderboard_id_apple = @"YOUR_APPLE_LEADERBOARD_ID";
	public static string leaderboard_id_amazon = @"YOUR_AMAZON_LEADERBOARD_ID";

	/// <summary>
	/// Only leaderboard_id_google or leaderboard_id_amazon is chosen here; leaderboard_id_apple is
	/// not read anywhere in this class.
	/// </summary>
	void Awake()
	{
		if(Utility.IsAmazonDevice == false)
			leaderboard_id = leaderboard_id_google;
		else
			leaderboard_id = leaderboard_id_amazon;
	}

	public void SubmitStarCount(int _starCount)
	{
		Debug.Log("Submit Start Count : " + _starCount);

		Singleton<SocialPlatformManager>.Instance.ReportScore(_starCount, leaderboard_id);
	}


	// Called when Score has been sucessfuly submited
	void submitScoreSucceeded (string leaderboardId)
	{
		CGLog.Normal(leaderboardId + " SUBMIT SUCCEEDED!!!!!");
	}


	// Called when failed to submit Score
	void submitScoreFailed (string leaderboardId, string error)
	{
		CGLog.Warning(leaderboardId + " SUBMIT FAILED: " + error);
	}

	void OnDestroy()
	{
	}
}
