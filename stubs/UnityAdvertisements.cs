// Stand-in for the Unity Ads SDK (an ad service): nothing is ready until it is initialized with a game id,
// and Show prints the game id and placement in place of the ad.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static string gameId;

        public static void Initialize(string id)
        {
            gameId = id;
        }

        public static bool IsReady(string placementId)
        {
            return !string.IsNullOrEmpty(gameId);
        }

        public static void Show(string placementId)
        {
            Debug.Log("Unity Ads game " + gameId + " shown: " + placementId);
        }

        public static class Banner
        {
            public static bool isLoaded { get; private set; }

            public static void Load(string placementId)
            {
                isLoaded = IsReady(placementId);
            }

            public static void Show(string placementId)
            {
                Advertisement.Show(placementId);
            }
        }
    }
}
