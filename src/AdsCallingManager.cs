/*
 * Downloads ad settings from serverUrlForLinks, splits the response into JSON object substrings,
 * and deserializes each one into AdIdsFromServer. It stores the entry whose BundleId matches
 * Application.identifier in PlayerPrefs, after passing its IDs through the Decryt* transforms. It
 * then reads those values back to configure AdmobManager and UnityAds and shows a banner. The
 * required order is ParseJsonToArrays, then SettingGameAdIdsToDataBase, then IdsFoundCheck, then
 * SettingAdIdsInGame, then starting the managers. Every Show* method requires RemoveAds to be 0
 * and IdsFoundCheck to pass. Each one then picks a provider either by a stored fixed priority or
 * by alternating through static counters. The Purchase_* methods forward to IAPManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;


/// <summary>
/// JsonUtility fills these fields by matching JSON keys to field names, so the server's keys must
/// match the names exactly.
/// </summary>
[System.Serializable]
public class AdIdsFromServer
{
    public string BundleId;
    public bool isStaticAdPeriorityMatters;
    public string StaticAdPeriority;
    public bool isBannerAdPeriorityMatters;
    public string BannerAdPeriority;
    public string UnityAdIds;
    public string AdmobBannerAdIds;
    public string AdmobInsterstitialAdIds;
}

/// <summary>
/// Holds the character position of one '{' and of the '}' that ParseJsonToArrays pairs with it. The
/// end position is inclusive.
/// </summary>
public class JsonStringInitialAndFinalIndex
{
    private int startIndex;
    private int finalIndex;

    public JsonStringInitialAndFinalIndex(int startIndex, int finalIndex)
    {
        this.startIndex = startIndex;
        this.finalIndex = finalIndex;
    }

    public void SetStartIndex(int i)
    {
        startIndex = i;
    }

    public void SetEndIndex(int i)
    {
        finalIndex = i;
    }

    public int GetStartIndex()
    {
        return startIndex;
    }

    public int GetEndIndex()
    {
        return finalIndex;
    }


}

public class AdsCallingManager : MonoBehaviour
{
    public string serverUrlForLinks;
    public enum BannerAdPeriority { Admob, Unity };
    public enum StaticAdPeriority { Admob, Unity };
    public AdmobManager admobAdsManager;
    public UnityAds unityAdsManger;
    public IAPManager iapManager;

    [Header("Video Ad Periority System")]
    public bool isBannerAdPeriorityMatters;
    /// <summary>
    /// Index 0 is the provider tried first. SettingAdIdsInGame overwrites the array only when the
    /// matching flag is set; otherwise the inspector values stay.
    /// </summary>
    public BannerAdPeriority[] bannerAdPeriority = { BannerAdPeriority.Admob, BannerAdPeriority.Unity };
    [Header("Static Ad Periority System")]
    public bool isStaticAdPeriorityMatters;
    public StaticAdPeriority[] staticAdPeriority = { StaticAdPeriority.Admob, StaticAdPeriority.Unity };


    /// <summary>
    /// The instance that survived Awake, kept across scene loads.
    /// </summary>
    public static AdsCallingManager AdsInstance;

    /// <summary>
    /// Static toggles that alternate between 0 and 1. They hold which provider goes first for the
    /// next static or banner ad when no priority applies.
    /// </summary>
    static int staticAdNum = 0;
    static int bannerAdNum = 0;
    public GameObject adsContainer;
    /// <summary>
    /// Filled by ParseJsonToArrays; it is null until that has run.
    /// </summary>
    private string[] jsonAdIdsForGames;
    List<JsonStringInitialAndFinalIndex> initialAndFinalIndices = new List<JsonStringInitialAndFinalIndex>();


    /// <summary>
    /// The first instance is kept across scene loads; any later duplicate is destroyed immediately.
    /// </summary>
    void Awake()
    {
        if (AdsInstance == null)
        {
            AdsInstance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }

    }



    void Start()
    {
        StartCoroutine(ReadJsonDataForAdIds());
    }


    IEnumerator ReadJsonDataForAdIds()
    {

        // When offline, the coroutine yields once and ends. Nothing is written to PlayerPrefs and
        // no managers are started, and IdsFoundCheck fails while offline anyway.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield return null;
        }
        else
        {
            UnityWebRequest www = UnityWebRequest.Get(serverUrlForLinks);
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                // Clearing the stored BundleId makes IdsFoundCheck fail for every later Show* call
                // until a download succeeds.
                PlayerPrefs.SetString(AdIdsConstants.BundleId, string.Empty);
            }
            else
            {
                ParseJsonToArrays(www.downloadHandler);
                SettingGameAdIdsToDataBase();
                // This can also pass on a stored BundleId from an earlier run when the current
                // response has no matching entry.
                if (IdsFoundCheck())
                {
                    adsContainer.SetActive(true);
                    // The IDs must be copied into the managers before CallAwake, RequestBanner and
                    // RequestInterstitial run, because those use banner_id, interstitial_id and
                    // androidGameId.
                    SettingAdIdsInGame();
                    unityAdsManger.CallAwake();
                    admobAdsManager.RequestBanner();
                    admobAdsManager.RequestInterstitial();
                    // Waits two seconds so the banner request has time to load before ShowBannerAd
                    // calls BannerView.Show.
                    yield return new WaitForSeconds(2f);
                    ShowBannerAd();
                }
                else
                {
                    Debug.Log("Error Found While Downloading Ids.");
                }

            }
            // Reached on both the error and success paths, so the request is always released.
            www.Dispose();

        }

    }

    /// <summary>
    /// Reads back what SettingGameAdIdsToDataBase stored and falls back to the AdIdsConstants
    /// defaults for missing keys. The flags are stored as int 1/0. For example, a stored banner
    /// priority of "Admob" with the flag at 1 gives bannerAdPeriority = [Admob, Unity]. A missing
    /// priority key defaults to "Unity", which gives [Unity, Admob].
    /// </summary>
    void SettingAdIdsInGame()
    {
        admobAdsManager.banner_id = PlayerPrefs.GetString(AdIdsConstants.AdmobBannerAdIds, AdIdsConstants.AdmobBannerTestAds);
        admobAdsManager.interstitial_id = PlayerPrefs.GetString(AdIdsConstants.AdmobInsterstitialAdIds, AdIdsConstants.AdmobInsterstitialTestAds);
        unityAdsManger.androidGameId = PlayerPrefs.GetString(AdIdsConstants.UnityAdIds, AdIdsConstants.UnityTestAds);
        if (PlayerPrefs.GetInt(AdIdsConstants.isBannerAdPeriorityMatters, 0) == 0)
        {
            isBannerAdPeriorityMatters = false;
        }
        else
        {
            isBannerAdPeriorityMatters = true;
        }
        if (PlayerPrefs.GetInt(AdIdsConstants.isStaticAdPeriorityMatters, 0) == 0)
        {
            isStaticAdPeriorityMatters = false;
        }
        else
        {
            isStaticAdPeriorityMatters = true;
        }

        if (isBannerAdPeriorityMatters)
        {
            if (string.Equals(PlayerPrefs.GetString(AdIdsConstants.BannerAdPeriority, AdIdsConstants.AdPeriorityUnity), AdIdsConstants.AdPeriorityUnity))
            {
                bannerAdPeriority[0] = BannerAdPeriority.Unity;
                bannerAdPeriority[1] = BannerAdPeriority.Admob;

            }
            else
            {

                bannerAdPeriority[0] = BannerAdPeriority.Admob;
                bannerAdPeriority[1] = BannerAdPeriority.Unity;

            }
        }

        if (isStaticAdPeriorityMatters)
        {
            if (string.Equals(PlayerPrefs.GetString(AdIdsConstants.StaticAdPeriority, AdIdsConstants.AdPeriorityUnity), AdIdsConstants.AdPeriorityUnity))
            {
                staticAdPeriority[0] = StaticAdPeriority.Unity;
                staticAdPeriority[1] = StaticAdPeriority.Admob;
            }
            else
            {
                staticAdPeriority[0] = StaticAdPeriority.Admob;
                staticAdPeriority[1] = StaticAdPeriority.Unity;
            }
        }
    }


    /// <summary>
    /// Requires jsonAdIdsForGames to be set. It writes only for entries whose BundleId equals
    /// Application.identifier, and if several match, the last one's values remain. If none match,
    /// nothing is written and earlier stored values stay.
    /// </summary>
    void SettingGameAdIdsToDataBase()
    {
        AdIdsFromServer[] gameAdFromServerList = new AdIdsFromServer[jsonAdIdsForGames.Length];
        for (int i = 0; i < jsonAdIdsForGames.Length; i++)
        {
            gameAdFromServerList[i] = JsonUtility.FromJson<AdIdsFromServer>(jsonAdIdsForGames[i]);
        }

        for (int i = 0; i < gameAdFromServerList.Length; i++)
        {
            if (string.Equals(gameAdFromServerList[i].BundleId, Application.identifier))
            {
                PlayerPrefs.SetString(AdIdsConstants.BundleId, gameAdFromServerList[i].BundleId);

                if (gameAdFromServerList[i].isStaticAdPeriorityMatters)
                {
                    PlayerPrefs.SetInt(AdIdsConstants.isStaticAdPeriorityMatters, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(AdIdsConstants.isStaticAdPeriorityMatters, 0);
                }
                PlayerPrefs.SetString(AdIdsConstants.StaticAdPeriority, gameAdFromServerList[i].StaticAdPeriority);

                if (gameAdFromServerList[i].isBannerAdPeriorityMatters)
                {
                    PlayerPrefs.SetInt(AdIdsConstants.isBannerAdPeriorityMatters, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(AdIdsConstants.isBannerAdPeriorityMatters, 0);
                }
                PlayerPrefs.SetString(AdIdsConstants.BannerAdPeriority, gameAdFromServerList[i].BannerAdPeriority);

                // The stored IDs are the transformed ones, and these are what SettingAdIdsInGame
                // hands to the managers.
                PlayerPrefs.SetString(AdIdsConstants.UnityAdIds, DecrytUnityAdIds(gameAdFromServerList[i].UnityAdIds));
                PlayerPrefs.SetString(AdIdsConstants.AdmobBannerAdIds, DecrytBannerAdIds(gameAdFromServerList[i].AdmobBannerAdIds));
                PlayerPrefs.SetString(AdIdsConstants.AdmobInsterstitialAdIds, DecrytInterstitialAdIds(gameAdFromServerList[i].AdmobInsterstitialAdIds));
                PlayerPrefs.SetInt(AdIdsConstants.doesIdsUpdated, 1);
            }
        }
    }

    /// <summary>
    /// Keeps the characters at index 0 and index 3, then every odd index from 5 onward. For
    /// example, "abcdefghij" gives a, d, then f, h, j, which is "adfhj". The input must be at least
    /// 4 characters long, or indexing position 3 throws.
    /// </summary>
    public string DecrytUnityAdIds(string unityAdId)
    {
        string idToReturn;
        int idLength;
        idLength = unityAdId.Length;
        idToReturn = unityAdId[0].ToString();
        idToReturn += unityAdId[3].ToString();
        for (int i = 4; i < idLength; i++)
        {
            if (i % 2 != 0)
            {
                idToReturn += unityAdId[i].ToString();
            }
        }
        return idToReturn;
    }
    /// <summary>
    /// Keeps the first 11 characters. It splits the rest on '/', halves the first number using
    /// integer division, and replaces the second number with half minus the second number. For
    /// example, "ABCDEFGHIJK100/30" gives "ABCDEFGHIJK50/20", and 101 would also halve to 50.
    /// Segments after a second '/' are ignored. Input shorter than 11 characters, input with no '/'
    /// after the prefix, or non-numeric parts throw.
    /// </summary>
    public string DecrytBannerAdIds(string bannerAdId)
    {
        string idToReturn;
        string[] adIds = new string[3];
        string remainingId;
        remainingId = bannerAdId.Substring(11);
        adIds[0] = bannerAdId.Substring(0, 11);
        string[] arr = remainingId.Split('/');
        adIds[1] = arr[0];
        adIds[2] = arr[1];
        idToReturn = adIds[0];
        long numberInCharForm1 = long.Parse(adIds[1]);
        long numberInCharForm2 = long.Parse(adIds[2]);
        numberInCharForm1 = numberInCharForm1 / 2;
        idToReturn += numberInCharForm1.ToString();
        idToReturn += '/';
        idToReturn += (numberInCharForm1 - numberInCharForm2).ToString();
        return idToReturn;
    }

    /// <summary>
    /// Applies the same transform as DecrytBannerAdIds; for example, "ABCDEFGHIJK100/30" gives
    /// "ABCDEFGHIJK50/20".
    /// </summary>
    public string DecrytInterstitialAdIds(string interstitialAdId)
    {
        string idToReturn;
        string[] adIds = new string[3];
        string remainingId;
        remainingId = interstitialAdId.Substring(11);
        adIds[0] = interstitialAdId.Substring(0, 11);
        string[] arr = remainingId.Split('/');
        adIds[1] = arr[0];
        adIds[2] = arr[1];
        idToReturn = adIds[0];
        long numberInCharForm1 = long.Parse(adIds[1]);
        long numberInCharForm2 = long.Parse(adIds[2]);
        numberInCharForm1 = numberInCharForm1 / 2;
        idToReturn += numberInCharForm1.ToString();
        idToReturn += '/';
        idToReturn += (numberInCharForm1 - numberInCharForm2).ToString();
        return idToReturn;
    }


    /// <summary>
    /// Skips the first '{', taken to be the outer wrapper, and records every later '{' as a start.
    /// Scanning from the first '}', it pairs each '}' in order with the starts in order and stops
    /// pairing once every start has an end. For example, in {"list":[{..},{..}]} the two inner
    /// objects pair with their own closing braces, and the final outer '}' is left unpaired.
    /// Because pairing is positional, this holds only when the values contain no nested braces.
    /// </summary>
    void ParseJsonToArrays(DownloadHandler www)
    {

        int firstBracket = www.text.IndexOf('{');
        {

            for (int i = firstBracket + 1; i < www.text.Length; i++)
            {
                if (www.text[i] == '{')
                {
                    JsonStringInitialAndFinalIndex initialAndFinalIndex = new JsonStringInitialAndFinalIndex(i, 0);
                    initialAndFinalIndices.Add(initialAndFinalIndex);
                }
            }

            int lastBracket = www.text.IndexOf('}');
            int tempCount = 0;
            for (int i = lastBracket; i < www.text.Length; i++)
            {
                if (www.text[i] == '}' && tempCount < initialAndFinalIndices.Count)
                {
                    initialAndFinalIndices[tempCount].SetEndIndex(i);
                    tempCount++;
                }
            }




            jsonAdIdsForGames = new string[tempCount];
            for (int i = 0; i < initialAndFinalIndices.Count; i++)
            {
                // The length is end minus start plus one, so each substring includes both braces.
                jsonAdIdsForGames[i] = www.text.Substring(initialAndFinalIndices[i].GetStartIndex(),
                    initialAndFinalIndices[i].GetEndIndex() - initialAndFinalIndices[i].GetStartIndex() + 1);
            }
        }
    }



    /// <summary>
    /// Checked on every Show* call, so ads stop while the device is offline even after a successful
    /// download.
    /// </summary>
    public bool IdsFoundCheck()
    {
        if (string.Equals(PlayerPrefs.GetString(AdIdsConstants.BundleId, string.Empty), Application.identifier)
            && Application.internetReachability != NetworkReachability.NotReachable)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public void ShowVideoAd()
    {
        // GetInt returns 0 when the key is absent, so ads are allowed until IAPManager sets
        // RemoveAds to 1.
        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {
            if (IdsFoundCheck())
            {
                if (unityAdsManger.HaveUnityVideoAdd())
                {
                    unityAdsManger.ShowVideoAd();
                }
                else
                {
                   // Falls back to an interstitial; ShowStaticAd repeats the RemoveAds and
                   // IdsFoundCheck gating.
                   ShowStaticAd();
                }

            }
            else
            {
                Debug.Log("Video Ads Can't be shown as ID's don't found");
            }

        }
        else
        {
            Debug.Log("you have purchase remove ads package from ur app know you can see ads");
        }

    }
    public void ShowBannerAd()
    {
        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {
            if (IdsFoundCheck())
            {
                // With a priority set and Unity first, Unity's banner is used when available and
                // Admob's otherwise. With Admob first, Admob's banner is shown without checking
                // whether it has loaded.
                if (isBannerAdPeriorityMatters)
                {
                    if (bannerAdPeriority[0] == BannerAdPeriority.Unity)
                    {
                        if (unityAdsManger.HaveUnityBannerAdd())
                        {
                            unityAdsManger.ShowBanner();
                        }
                        else
                        {
                            admobAdsManager.ShowBanner();
                        }
                    }
                    else
                    {
                        admobAdsManager.ShowBanner();
                    }

                }
                else
                {
                    // Without a priority, calls alternate. The first call tries Unity and falls
                    // back to Admob, the second uses Admob only, the third tries Unity again, and
                    // so on.
                    if (bannerAdNum == 0)
                    {
                        if (unityAdsManger.HaveUnityBannerAdd())
                        {
                            unityAdsManger.ShowBanner();
                        }
                        else
                        {
                            admobAdsManager.ShowBanner();
                        }
                        bannerAdNum = 1;
                    }
                    else if (bannerAdNum == 1)
                    {
                        admobAdsManager.ShowBanner();
                        bannerAdNum = 0;
                    }
                }
            }
            else
            {
                Debug.Log("Banner Ads Can't be shown as ID's don't found");
            }
        }
        else
        {
            Debug.Log("you have purchase remove ads package from ur app know you can see ads");
        }

    }
    public void ShowStaticAd()
    {
        if (PlayerPrefs.GetInt("RemoveAds", 0) == 0)
        {
            if (IdsFoundCheck())
            {
                // The first-priority provider is tried and the other is the fallback. If neither
                // has an ad ready, nothing is shown.
                if (isStaticAdPeriorityMatters)
                {
                    if (staticAdPeriority[0] == StaticAdPeriority.Admob)
                    {
                        if (admobAdsManager.haveInterstitial())
                        {
                            admobAdsManager.ShowInterstitial();
                        }
                        else if (unityAdsManger.HaveUnityInterstitialAdd())
                        {
                            unityAdsManger.ShowInterstitial();
                        }
                    }
                    else
                    {
                        if (unityAdsManger.HaveUnityInterstitialAdd())
                        {
                            unityAdsManger.ShowInterstitial();
                        }
                        else if (admobAdsManager.haveInterstitial())
                        {
                            admobAdsManager.ShowInterstitial();
                        }
                    }

                }
                else
                {
                    // Alternates between Admob-first and Unity-first. The counter flips even when
                    // neither provider had an ad to show.
                    if (staticAdNum == 0)
                    {
                        if (admobAdsManager.haveInterstitial())
                        {
                            admobAdsManager.ShowInterstitial();
                        }
                        else if (unityAdsManger.HaveUnityInterstitialAdd())
                        {
                            unityAdsManger.ShowInterstitial();
                        }
                        staticAdNum = 1;
                    }
                    else if (staticAdNum == 1)
                    {
                        if (unityAdsManger.HaveUnityInterstitialAdd())
                        {
                            unityAdsManger.ShowInterstitial();
                        }
                        else if (admobAdsManager.haveInterstitial())
                        {
                            admobAdsManager.ShowInterstitial();
                        }
                        staticAdNum = 0;
                    }
                }
            }
            else
            {
                Debug.Log("Static Ads Can't be shown as ID's don't found");
            }

        }
        else
        {
            Debug.Log("you have purchase remove ads package from ur app know you can see ads");
        }
    }
    public void ShowRewardedAd()
    {
        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {
            if (IdsFoundCheck())
            {
                // The fallback chain runs rewarded, then video through ShowVideoAd, then
                // interstitial through ShowStaticAd.
                if (unityAdsManger.HaveUnityRewardedAdd())
                {
                    unityAdsManger.ShowRewarded();
                }
                else
                {
                    ShowVideoAd();
                }

            }
            else
            {
                Debug.Log("Rewarded Ads Can't be shown as ID's don't found");
            }

        }
        else
        {
            Debug.Log("you have purchase remove ads package from ur app know you can see ads");
        }

    }
    /// <summary>
    /// Each Purchase_* method starts a store purchase through IAPManager; the result arrives later
    /// in IAPManager.ProcessPurchase.
    /// </summary>
    public void Purchase_200Coins()
    {
        iapManager.Buy200Coins();
    }
    public void Purchase_500Coins()
    {
        iapManager.Buy500Coins();
    }
    public void Purchase_1000Coins()
    {
        iapManager.Buy1000Coins();
    }
    public void Purchase_2000Coins()
    {
        iapManager.Buy2000Coins();
    }
    public void Purchase_5000Coins()
    {
        iapManager.Buy5000Coins();
    }
    public void Purchase_RemoveAds()
    {
        iapManager.BuyRemoveAds();
    }

    public void Purchase_UNlock_characters()
    {
        iapManager.UNLOCK_Characters();
    }

    /// <summary>
    /// Waits five seconds, then shows an interstitial on the first AdmobManager found in the scene.
    /// </summary>
    IEnumerator loadScreenDisplay()
    {
        yield return new WaitForSeconds(5f);
        FindObjectOfType<AdmobManager>().ShowInterstitial();
    }
}
