/*
 * Holds game-wide constants: the number format for shown counts, the piano clip count that Scene
 * uses to name eight clips, a level count, leaderboard and save-key names, the in-app purchase
 * identifiers and the review page address.
 */
using System.Globalization;

public static class Define {
    // "N0" gives 1,234 whatever the device's language.
    public static readonly NumberFormatInfo numFormat = CultureInfo.InvariantCulture.NumberFormat;

    public const int PIANO_SOUND_MAX = 8;
    public const int LEVEL_MAX = 100;
    public const string LEADER_BOARD_LEVEL = "leaderboard_level";
    public const string KEY_REVIEWED_ID = "ReviewedId";

    public const string IAP_Hint_1 = "hint_1";
    public const string IAP_Hint_5 = "hint_5";
    public const string IAP_Hint_10 = "hint_10";
    public const string IAP_Hint_20 = "hint_20";
    public const string IAP_Hint_50 = "hint_50";
    public const string IAP_ADS_FREE = "ads_free";

    public const string ReviewUrl = "https://play.google.com/store/apps/details?id=com.example.game";
}
