// Stand-in for the Appodeal ad SDK: no ad network is reached. After initialize every ad is loaded
// at once while the device is online; a shown ad reports through the registered listeners that it
// was watched to the end.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int REWARDED_VIDEO = 128;

        private static int s_Loaded;
        private static IInterstitialAdListener s_Interstitial;
        private static IRewardedVideoAdListener s_Rewarded;

        public static void initialize(string appKey, int adTypes, bool hasConsent)
        {
            s_Loaded = adTypes;
        }

        public static bool isLoaded(int adTypes)
        {
            return (s_Loaded & adTypes) == adTypes && adTypes != 0
                && Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes)) return false;
            if (adTypes == REWARDED_VIDEO)
            {
                if (s_Rewarded != null)
                {
                    s_Rewarded.AAAAAAAAAAAAAAAAAAbbw();
                    s_Rewarded.AAAAAAAAAAAAAAAAAAbbx(0, "");
                    s_Rewarded.AAAAAAAAAAAAAAAbdc(true);
                }
            }
            else if (s_Interstitial != null)
            {
                s_Interstitial.AAAAAAAAAAAAAAAAAAAbcp();
            }
            return true;
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            s_Interstitial = listener;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            s_Rewarded = listener;
        }
    }
}
