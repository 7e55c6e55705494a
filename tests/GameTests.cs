/*
 * Runs the example's scene against local id files and checks, through captured console output and
 * PlayerPrefs, which ads and purchases the scripts produce. Each test builds a fresh scene with
 * Start, which gives the scripts a file URI so the web request stub reads the ids from disk. Shown
 * drains the captured output, so a test calls it once to drop the startup output before the calls
 * it checks. The constructor resets static prefs, reachability and platform; ManagerScript.Counter
 * is not reset, so counter tests compare against the value they find.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The scripts keep static state (PlayerPrefs, instances, the store), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    const string NotServed = "com.example.unknown";
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Debug.Log and the ad stubs all write through Console, so redirecting it here lets each
        // test read everything the scripts print.
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.platform = RuntimePlatform.LinuxPlayer;
    }

    // Starts the example's scene as this bundle, its ids read from stubs/adids.json unless another file is named.
    static AdsCallingManager Start(string bundleId, string file = "adids.json")
    {
        Application.identifier = bundleId;
        // Cleared first so that, if building the scene did not set AdsInstance, the test gets null
        // instead of the previous test's manager.
        AdsCallingManager.AdsInstance = null;
        // Path.GetFullPath resolves the name against the working directory; the file URI makes
        // UnityWebRequest read the file directly, and a missing file comes back as a network
        // error.
        Program.BuildScene(new Uri(Path.GetFullPath(file)).AbsoluteUri);
        return AdsCallingManager.AdsInstance;
    }

    static void WithoutUnityAds(AdsCallingManager ads)
    {
        // An empty game id passed through CallAwake initializes Unity Ads so that IsReady and the
        // banner's isLoaded turn false, which forces the Admob fallbacks.
        ads.unityAdsManger.androidGameId = string.Empty;
        ads.unityAdsManger.CallAwake();
    }

    // What the program has printed since the last call.
    string Shown()
    {
        string shown = output.ToString();
        output.GetStringBuilder().Clear();
        return shown;
    }

    [Fact]
    public void Start_SetsThisBundlesDecodedIdsAndShowsTheBanner()
    {
        AdsCallingManager ads = Start("com.example.game");

        Assert.Equal("1234567", PlayerPrefs.GetString(AdIdsConstants.UnityAdIds, null));
        Assert.Equal("1234567", ads.unityAdsManger.androidGameId);
        Assert.Equal("ca-app-pub-1111222233334444/5555666677", ads.admobAdsManager.banner_id);
        Assert.Equal("ca-app-pub-1111222233334444/8888999900", ads.admobAdsManager.interstitial_id);
        Assert.True(ads.adsContainer.activeSelf);
        string shown = Shown();
        Assert.Contains("Admob BannerView shown: ca-app-pub-1111222233334444/5555666677", shown);
        Assert.Contains("Unity Ads game 1234567 shown: banner", shown);
    }

    [Fact]
    public void Start_WithoutIds_ShowsNoAds()
    {
        PlayerPrefs.SetString(AdIdsConstants.BundleId, "com.example.game");
        // A missing file makes the request fail; the test expects the saved bundle id to be
        // cleared to an empty string and the container left inactive.
        AdsCallingManager ads = Start("com.example.game", "missing.json");
        Assert.Equal(string.Empty, PlayerPrefs.GetString(AdIdsConstants.BundleId, null));
        Assert.False(ads.adsContainer.activeSelf);
        Assert.DoesNotContain("shown", Shown());

        // Here the file is read but has no ids for this bundle, which should print the download
        // error.
        ads = Start(NotServed);
        Assert.Contains("Error Found While Downloading Ids.", Shown());
        Assert.False(ads.adsContainer.activeSelf);

        Application.internetReachability = NetworkReachability.NotReachable;
        ads = Start("com.example.game");
        Assert.Null(PlayerPrefs.GetString(AdIdsConstants.UnityAdIds, null));
        Assert.False(ads.adsContainer.activeSelf);
    }

    [Fact]
    public void ShowBannerAd_FollowsPriorityAndFallsBackToAdmob()
    {
        AdsCallingManager ads = Start("com.example.game");
        Shown();
        ads.ShowBannerAd();
        Assert.Contains("Unity Ads game 1234567 shown: banner", Shown());
        // com.example.game puts Unity first; once Unity Ads reports no banner, the banner should
        // come from Admob.
        WithoutUnityAds(ads);
        ads.ShowBannerAd();
        Assert.Contains("Admob BannerView shown", Shown());

        ads = Start("com.example.admobfirst");
        Shown();
        ads.ShowBannerAd();
        string shown = Shown();
        Assert.Contains("Admob BannerView shown: ca-app-pub-2020303040405050/1212343456", shown);
        Assert.DoesNotContain("Unity", shown);
    }

    [Fact]
    public void ShowStaticAd_FollowsPriorityAndFallsBackToTheOtherNetwork()
    {
        AdsCallingManager ads = Start("com.example.game");
        Shown();
        ads.ShowStaticAd();
        Assert.Contains("Unity Ads game 1234567 shown: interstitial", Shown());
        WithoutUnityAds(ads);
        ads.ShowStaticAd();
        Assert.Contains("Admob InterstitialAd shown: ca-app-pub-1111222233334444/8888999900", Shown());

        ads = Start("com.example.admobfirst");
        Shown();
        ads.ShowStaticAd();
        Assert.Contains("Admob InterstitialAd shown: ca-app-pub-2020303040405050/7878565634", Shown());
        // Reloading with an empty ad unit id makes the Admob stub fail the load, so IsLoaded turns
        // false and the static ad must fall back to Unity, whose game id for this bundle is
        // 2345678.
        ads.admobAdsManager.interstitial_id = string.Empty;
        ads.admobAdsManager.RequestInterstitial();
        ads.ShowStaticAd();
        Assert.Contains("Unity Ads game 2345678 shown: interstitial", Shown());
    }

    [Fact]
    public void WithoutPriority_BannerAndStaticAdsTakeTurns()
    {
        // com.example.turns has no priority, so two calls in a row are expected to use each
        // network once; Contains does not fix which network comes first.
        AdsCallingManager ads = Start("com.example.turns");
        Shown();
        ads.ShowBannerAd();
        ads.ShowBannerAd();
        string shown = Shown();
        Assert.Contains("Unity Ads game 3456789 shown: banner", shown);
        Assert.Contains("Admob BannerView shown", shown);

        ads.ShowStaticAd();
        ads.ShowStaticAd();
        shown = Shown();
        Assert.Contains("Unity Ads game 3456789 shown: interstitial", shown);
        Assert.Contains("Admob InterstitialAd shown", shown);
    }

    [Fact]
    public void ShowVideoAd_ShowsUnitysVideoElseTheStaticAd()
    {
        AdsCallingManager ads = Start("com.example.admobfirst");
        Shown();
        ads.ShowVideoAd();
        Assert.Contains("Unity Ads game 2345678 shown: video", Shown());
        WithoutUnityAds(ads);
        ads.ShowVideoAd();
        Assert.Contains("Admob InterstitialAd shown", Shown());
    }

    [Fact]
    public void ShowRewardedAd_ShowsUnitysRewardedAdElseTheVideoAd()
    {
        AdsCallingManager ads = Start("com.example.admobfirst");
        Shown();
        ads.ShowRewardedAd();
        Assert.Contains("Unity Ads game 2345678 shown: rewardedVideo", Shown());
        WithoutUnityAds(ads);
        ads.ShowRewardedAd();
        Assert.Contains("Admob InterstitialAd shown", Shown());
    }

    [Fact]
    public void Ads_AreRefusedWithoutIdsOrOnceRemoved()
    {
        AdsCallingManager ads = Start(NotServed);
        Shown();
        ads.ShowBannerAd();
        ads.ShowStaticAd();
        ads.ShowVideoAd();
        ads.ShowRewardedAd();
        string shown = Shown();
        foreach (string ad in new[] { "Banner", "Static", "Video", "Rewarded" })
        {
            Assert.Contains(ad + " Ads Can't be shown as ID's don't found", shown);
        }

        // With RemoveAds set, every show call is expected to print the removed-ads message, even
        // without ids; splitting on the message and subtracting one counts how often it appears,
        // here four times.
        PlayerPrefs.SetInt("RemoveAds", 1);
        ads.ShowBannerAd();
        ads.ShowStaticAd();
        ads.ShowVideoAd();
        ads.ShowRewardedAd();
        Assert.Equal(4, Shown().Split("you have purchase remove ads package").Length - 1);
    }

    [Fact]
    public void Buying_GoesThroughTheStoreAndPaidProductsAreGiven()
    {
        AdsCallingManager ads = Start(NotServed);
        // The message reaches IAPManager on the same GameObject; the store stub declines every
        // purchase, so nothing is granted.
        ads.gameObject.SendMessage("Purchase_RemoveAds");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'remove_ads', PurchaseFailureReason: PaymentDeclined", Shown());
        Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds"));

        foreach (string id in new[] { "gold200", "gold500", "gold1k", "gold2k", "gold5k", "remove_ads", "unlock_all", "gold1m" })
        {
            // Calling ProcessPurchase directly is the only way a product gets paid in these tests;
            // each call must return Complete, the unrecognized id included.
            PurchaseEventArgs paid = new PurchaseEventArgs(new Product(new ProductDefinition(id)));
            Assert.Equal(PurchaseProcessingResult.Complete, IAPManager.IAPManagerInstance.ProcessPurchase(paid));
        }
        // 8700 is 200 + 500 + 1000 + 2000 + 5000 from the five gold ids, so gold1m must add
        // nothing.
        Assert.Equal(8700, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
        Assert.Equal(1, PlayerPrefs.GetInt("Unlock_all"));
        Assert.Contains("Unrecognized product: 'gold1m'", Shown());
    }

    [Fact]
    public void RestorePurchases_OnlyOnApplePlatformsOnceTheStoreIsSetUp()
    {
        AdsCallingManager ads = Start(NotServed);
        ads.gameObject.SendMessage("RestorePurchases");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", Shown());

        Application.platform = RuntimePlatform.IPhonePlayer;
        ads.gameObject.SendMessage("RestorePurchases");
        Assert.Contains("RestorePurchases continuing: True", Shown());

        // Nulling the private static store controller by reflection puts IAPManager back in its
        // uninitialized state; if that field is renamed, this line breaks.
        typeof(IAPManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ads.gameObject.SendMessage("RestorePurchases");
        Assert.Contains("RestorePurchases FAIL. Not initialized.", Shown());
    }

    [Fact]
    public void IncrementCounter_CountsAndShowsThePoints()
    {
        AdsCallingManager ads = Start(NotServed);
        // Counter is static and is not reset between tests, so the check is relative to its
        // current value.
        int before = ManagerScript.Counter;
        ads.gameObject.SendMessage("IncrementCounter");
        ads.gameObject.SendMessage("IncrementCounter");
        Assert.Equal(before + 2, ManagerScript.Counter);
        Assert.EndsWith("Text shows: " + (before + 2) + Environment.NewLine, Shown());
    }

    [Fact]
    public void RestartGame_ReportsTheScoreAndShowsZero()
    {
        AdsCallingManager ads = Start(NotServed);
        ads.gameObject.SendMessage("IncrementCounter");
        int score = ManagerScript.Counter;
        Shown();
        ads.gameObject.SendMessage("RestartGame");
        Assert.Equal(0, ManagerScript.Counter);
        // The exact match fixes the order: the pre-restart score goes to the leaderboard before
        // the text shows 0.
        Assert.Equal("Leaderboard YOUR_LEADERBOARD_ID gets score " + score + Environment.NewLine + "Text shows: 0" + Environment.NewLine, Shown());
    }
}
