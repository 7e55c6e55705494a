/*
 * Holds the PlayerPrefs key names that AdsCallingManager uses to store ad settings downloaded from
 * the server and to read them back. It also holds the two provider names that stored priority
 * strings are compared against, and the default ad IDs used when a key has never been written.
 */
using UnityEngine;

public class AdIdsConstants
{
    public static string BundleId = "BundleId";
    public static string isStaticAdPeriorityMatters = "isStaticAdPeriorityMatters";
    public static string StaticAdPeriority = "StaticAdPeriority";
    public static string isBannerAdPeriorityMatters = "isBannerAdPeriorityMatters";
    /// <summary>
    /// The banner priority is stored under the key string "VideoAdPeriority", not under its own
    /// field name.
    /// </summary>
    public static string BannerAdPeriority = "VideoAdPeriority";
    public static string UnityAdIds = "UnityAdIds";
    public static string AdmobBannerAdIds = "AdmobBannerAdIds";
    public static string AdmobInsterstitialAdIds = "AdmobInsterstitialAdIds";
    public static string doesIdsUpdated = "doesIdsUpdated";

    /// <summary>
    /// SettingAdIdsInGame puts Unity first only when the stored string equals AdPeriorityUnity; any
    /// other string, including an empty one, puts Admob first.
    /// </summary>
    public static string AdPeriorityUnity = "Unity";
    public static string AdPeriorityAdmob = "Admob";

    /// <summary>
    /// These are the GetString fallbacks in SettingAdIdsInGame, returned only when the matching key
    /// is absent from PlayerPrefs.
    /// </summary>
    public static string UnityTestAds = "YOUR_UNITY_GAME_ID";
    public static string AdmobBannerTestAds = "ca-app-pub-3940256099942544/6300978111";
    public static string AdmobInsterstitialTestAds = "ca-app-pub-3940256099942544/1033173712";
}
