/// <summary>
/// Build settings and game constants, set once: on first use, or by the first Init call. Later
/// Init calls change nothing.
/// </summary>
public static class Config
{
    // Compared with the server's version using System.Version, so it is "major.minor.build".
    public static string CLIENT_VERSION;
    public static string BUILD_VERSION;
    public static bool IS_TEST_MODE;

    public static int MAX_CHAPTER_COUNT;

    // Minutes until one life comes back.
    public static float LIFE_CHARGE_TIME_MIN;
    // Below this stage, a player out of lives may get unlimited lives for free.
    public static int FREE_UNLIMIT_LIFE_STAGE;
    public static int FACEBOOK_REWARD_GEM;

    // Seconds for the first block move of a drop chain.
    public static float BLOCK_MOVE_TIME;

    public static int USER_START_GEM;
    public static int USER_START_COIN;

    // Coin rewards of a stage whose own reward value is negative.
    public static int STAGE_CLEAR_COIN;
    public static int STAGE_STAR1_COIN;
    public static int STAGE_STAR2_COIN;
    public static int STAGE_STAR3_COIN;

    // Highest reached stage from which each feature's button shows.
    public static int ROULETTE_ENABLE_STAGE;
    public static int MINIMAP_ENABLE_STAGE;
    public static int ACHIEVEMENT_ENABLE_STAGE;

    private static bool initialized;

    static Config()
    {
        Init();
    }

    public static void Init()
    {
        if (initialized)
        {
            return;
        }
        initialized = true;

        CLIENT_VERSION = "1.0.0";
        BUILD_VERSION = "1";
        IS_TEST_MODE = false;

        MAX_CHAPTER_COUNT = 3;

        LIFE_CHARGE_TIME_MIN = 30f;
        FREE_UNLIMIT_LIFE_STAGE = 10;
        FACEBOOK_REWARD_GEM = 10;

        BLOCK_MOVE_TIME = 0.2f;

        USER_START_GEM = 10;
        USER_START_COIN = 500;

        STAGE_CLEAR_COIN = 10;
        STAGE_STAR1_COIN = 10;
        STAGE_STAR2_COIN = 20;
        STAGE_STAR3_COIN = 30;

        ROULETTE_ENABLE_STAGE = 5;
        MINIMAP_ENABLE_STAGE = 10;
        ACHIEVEMENT_ENABLE_STAGE = 5;
    }
}
