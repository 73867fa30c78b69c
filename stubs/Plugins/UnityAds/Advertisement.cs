// Stand-in for the Unity Ads SDK: no ad network is reached. After Initialize an ad is ready at
// once while the device is online; Show reports through the ShowOptions callback that it was
// watched to the end.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return isInitialized && Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static void Show(ShowOptions showOptions)
        {
            ShowResult result = IsReady() ? ShowResult.Finished : ShowResult.Failed;
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(result);
        }
    }
}
