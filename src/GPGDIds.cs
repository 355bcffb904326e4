/// <summary>
/// Google Play Games achievement and leaderboard ids. Callers use the field names, so the names
/// must stay even if the values change. These are const, so their values are compiled into every
/// assembly that uses them, and changing one means rebuilding those assemblies. The roman numeral
/// suffix marks the tier, and field order does not matter.
/// </summary>
public static class GPGDIds
{
    public const string achievement_coin_mania_i = "ACHIEVEMENT_ID_COIN_MANIA_I";
    public const string achievement_miner_ii = "ACHIEVEMENT_ID_MINER_II";
    public const string achievement_shooting_star_ii = "ACHIEVEMENT_ID_SHOOTING_STAR_II";
    public const string achievement_jackpot_ii = "ACHIEVEMENT_ID_JACKPOT_II";
    public const string achievement_beginner_ii = "ACHIEVEMENT_ID_BEGINNER_II";
    public const string achievement_item_mania_iii = "ACHIEVEMENT_ID_ITEM_MANIA_III";
    public const string achievement_jackpot_iii = "ACHIEVEMENT_ID_JACKPOT_III";
    public const string achievement_login_i = "ACHIEVEMENT_ID_LOGIN_I";
    public const string achievement_login_ii = "ACHIEVEMENT_ID_LOGIN_II";
    public const string achievement_shooting_star_i = "ACHIEVEMENT_ID_SHOOTING_STAR_I";
    public const string achievement_miner_iii = "ACHIEVEMENT_ID_MINER_III";
    public const string achievement_jackpot_i = "ACHIEVEMENT_ID_JACKPOT_I";
    public const string achievement_shooting_star_iii = "ACHIEVEMENT_ID_SHOOTING_STAR_III";
    public const string achievement_coin_mania_iii = "ACHIEVEMENT_ID_COIN_MANIA_III";
    public const string achievement_login_iii = "ACHIEVEMENT_ID_LOGIN_III";
    public const string achievement_beginner_iii = "ACHIEVEMENT_ID_BEGINNER_III";
    public const string achievement_item_mania_ii = "ACHIEVEMENT_ID_ITEM_MANIA_II";
    public const string achievement_pot_of_witch_iii = "ACHIEVEMENT_ID_POT_OF_WITCH_III";
    public const string leaderboard_star_ranking = "LEADERBOARD_ID_STAR_RANKING";
    public const string achievement_coin_mania_ii = "ACHIEVEMENT_ID_COIN_MANIA_II";
    public const string achievement_item_mania_i = "ACHIEVEMENT_ID_ITEM_MANIA_I";
    public const string achievement_miner_i = "ACHIEVEMENT_ID_MINER_I";
    public const string achievement_pot_of_witch_ii = "ACHIEVEMENT_ID_POT_OF_WITCH_II";
    public const string achievement_beginner_i = "ACHIEVEMENT_ID_BEGINNER_I";
    public const string achievement_pot_of_witch_i = "ACHIEVEMENT_ID_POT_OF_WITCH_I";
}
