/*
 * Wraps the Google Mobile Ads banner and interstitial so that AdsCallingManager can load and show
 * them. AdsCallingManager must first set banner_id and interstitial_id, then call RequestBanner
 * and RequestInterstitial. Only after that are ShowBanner, haveInterstitial and ShowInterstitial
 * usable, because they dereference bannerView and interstitial. Each time an interstitial is
 * shown, or a show is attempted, the next one is requested right away. The event handlers only
 * log, except that a loaded banner is shown at once when AutoShowOnStartup is set.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobManager : MonoBehaviour
{
    public string banner_id = string.Empty;
    public string interstitial_id = string.Empty;
    private BannerView bannerView;
    private InterstitialAd interstitial;
    public bool AutoShowOnStartup = true;
    static AdmobManager AdmobInstance = null;

    /// <summary>
    /// The first instance is kept and any later one is destroyed at once. This object is not marked
    /// DontDestroyOnLoad here.
    /// </summary>
    void Awake()
    {
        if (AdmobInstance == null)
        {
            AdmobInstance = this;
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }
    /// <summary>
    /// RequestBanner must have run first; until then bannerView is null.
    /// </summary>
    public void ShowBanner()
    {
        bannerView.Show();
    }

 
    /// <summary>
    /// Builds a request with no targeting or extras. Both RequestBanner and RequestInterstitial use
    /// it.
    /// </summary>
    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
                .Build();
    }

    /// <summary>
    /// Builds a new SmartBanner anchored at the top and starts loading it. It becomes visible in
    /// HandleAdLoaded when AutoShowOnStartup is true, or when ShowBanner is called.
    /// </summary>
    public void RequestBanner()
    {
        bannerView = new BannerView(banner_id, AdSize.SmartBanner, AdPosition.Top);
        bannerView.OnAdLoaded += HandleAdLoaded;
        bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        bannerView.OnAdOpening += HandleAdOpened;
        bannerView.OnAdClosed += HandleAdClosed;
        bannerView.OnAdLeavingApplication += HandleAdLeftApplication;
        bannerView.LoadAd(CreateAdRequest());
    }

    public void RequestInterstitial()
    {
        // Destroys any previous interstitial so only one InterstitialAd object is held at a time.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(interstitial_id);
        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.OnAdOpening += HandleInterstitialOpened;
        interstitial.OnAdClosed += HandleInterstitialClosed;
        interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;
        interstitial.LoadAd(CreateAdRequest());
    }
    /// <summary>
    /// RequestInterstitial must have run first; otherwise interstitial is null.
    /// </summary>
    public bool haveInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            return true;
        }
        return false;
    }

    public void LoadInterstitial()
    {
        RequestInterstitial();
    }

    /// <summary>
    /// RequestInterstitial runs whether or not an ad was shown, so a new load always starts after
    /// each call.
    /// </summary>
    public void ShowInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            MonoBehaviour.print("Interstitial is not ready yet");
        }
        RequestInterstitial();
    }

    /// <summary>
    /// The banner can appear as soon as it loads, before AdsCallingManager's own ShowBannerAd call
    /// made two seconds after the request.
    /// </summary>
    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        if (AutoShowOnStartup)
        {
            bannerView.Show();
        }
        MonoBehaviour.print("HandleAdLoaded event received");
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }

    #region Interstitial callback handlers

    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLoaded event received");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
    }

    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosed event received");
    }

    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
    }

    #endregion
}
