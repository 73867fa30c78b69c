// Stand-in for the Appodeal ad SDK: the rewarded video listener that the game registers.
namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void AAAAAAAAAAAAAAAAAAAbcs(bool isPrecache);
        void AAAAAAAAAAAAAAAAAAAbct();
        void AAAAAAAAAAAAAAAAAAbbw();
        void AAAAAAAAAAAAAAAAAAbbx(double amount, string name);
        void AAAAAAAAAAAAAAAbdc(bool finished);
    }
}
