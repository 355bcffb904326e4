/*
 * Maps a leaderboard name to its Google Play Games id: only "leaderboard_rank_totalstar" is known,
 * and any other name gives an empty string.
 */
using System;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GooglePlayGameUtil {

	public static string LeaderBoardIdFromName(string name) {

		if(name.Equals("leaderboard_rank_totalstar")){
			return "YOUR_LEADERBOARD_ID";
		}


		return string.Empty;
	}
}
