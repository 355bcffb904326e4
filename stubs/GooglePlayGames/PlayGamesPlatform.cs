// Stand-in for GooglePlayGames.PlayGamesPlatform (the Play Games social platform): sign-in succeeds, scores and progress kept in memory.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        private static PlayGamesPlatform instance;

        /// <summary>Makes the platform Social.Active, as the plugin does.</summary>
        public static PlayGamesPlatform Activate()
        {
            if (instance == null)
            {
                instance = new PlayGamesPlatform();
            }
            Social.Active = instance;
            Debug.Log("[PlayGames] Activate");
            return instance;
        }
    }
}
