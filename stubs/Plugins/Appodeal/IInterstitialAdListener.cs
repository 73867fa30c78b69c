// Stand-in for the Appodeal ad SDK: the interstitial listener that the game registers.
namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void AAAAAAAAAAAAAAbeh(bool isPrecache);
        void AAAAAAAAAAAAAAAAAbdt();
        void AAAAAAAAAAAAAbdw();
        void AAAAAAAAAAAAAAAAAAAAbcs();
        void AAAAAAAAAAAAAAAAAAAbcp();
    }
}
