// Stand-in for Amazon GameCircle's GameCircleSocial (its social platform): sign-in succeeds, scores and progress kept in memory.
using UnityEngine.SocialPlatforms;

public class GameCircleSocial : Local
{
    private static GameCircleSocial instance;

    public static GameCircleSocial Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameCircleSocial();
            }
            return instance;
        }
    }
}
