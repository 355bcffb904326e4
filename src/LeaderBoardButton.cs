/*
 * Posts Leaderboard_Button_Clicked when its button is clicked, leaving the response to observers.
 */
using UnityEngine;

public class LeaderBoardButton : MonoBehaviour {

    public void OnLeaderboardButtonClicked() {

        SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Leaderboard_Button_Clicked);
    }  
}
