/*
 * Wraps the Unity Ads SDK for one game id and four placements: CallAwake initializes it and loads
 * the banner, the Have methods report whether a placement can be shown, and the Show methods
 * display that placement.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{
    public string androidGameId = string.Empty;
    public string videoPlacementId = "video";
    public string interstitialPlacementId = "interstitial";
    public string rewardedPlacementId = "rewardedVideo";
    public string bannerPlacementId = "banner";

    /// <summary>
    /// Calling this again initializes the SDK with the current androidGameId; the tests clear the
    /// id and call it again so that the Have checks fail.
    /// </summary>
    public void CallAwake()
    {
        Advertisement.Initialize(androidGameId);
        Advertisement.Banner.Load(bannerPlacementId);
    }

    public bool HaveUnityVideoAdd()
    {
        return Advertisement.IsReady(videoPlacementId);
    }

    public bool HaveUnityInterstitialAdd()
    {
        return Advertisement.IsReady(interstitialPlacementId);
    }

    public bool HaveUnityRewardedAdd()
    {
        return Advertisement.IsReady(rewardedPlacementId);
    }

    public bool HaveUnityBannerAdd()
    {
        return Advertisement.Banner.isLoaded;
    }

    public void ShowVideoAd()
    {
        Advertisement.Show(videoPlacementId);
    }

    public void ShowInterstitial()
    {
        Advertisement.Show(interstitialPlacementId);
    }

    public void ShowRewarded()
    {
        Advertisement.Show(rewardedPlacementId);
    }

    public void ShowBanner()
    {
        Advertisement.Banner.Show(bannerPlacementId);
    }
}
