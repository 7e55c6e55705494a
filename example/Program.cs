// The start: plays Unity's part for the game's scripts. It builds the scene, calls Start, then delivers each
// line of standard input to the game's scripts as a button click would.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    // The scene as the game has it: the ads container (inactive until the ids are found) and the game's scripts.
    public static GameObject BuildScene(string adIdsUrl)
    {
        GameObject adsContainer = new GameObject("AdsContainer");
        adsContainer.SetActive(false);
        GameObject game = new GameObject("GameManager");
        AdsCallingManager ads = game.AddComponent<AdsCallingManager>();
        ads.serverUrlForLinks = adIdsUrl;
        ads.admobAdsManager = adsContainer.AddComponent<AdmobManager>();
        ads.unityAdsManger = adsContainer.AddComponent<UnityAds>();
        ads.adsContainer = adsContainer;
        ads.iapManager = game.AddComponent<IAPManager>();
        game.AddComponent<ManagerScript>();
        game.AddComponent<UIScript>().pointsText = new Text();
        game.SendMessage("Start");
        return game;
    }

    static void Main(string[] args)
    {
        Application.identifier = args[1];
        GameObject game = BuildScene(args[0]);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            game.SendMessage(line.Trim());
        }
    }
}
