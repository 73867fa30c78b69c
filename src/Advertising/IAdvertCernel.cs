using System;

namespace Advertising
{
    /// <summary>
    /// Ad backend that InitAdCernel finds among its children (EmptyAdCernel when none is found).
    /// </summary>
    public interface IAdvertCernel
    {
        /// <summary>Initializes the ad service once internet access is there.</summary>
        void AAAAAAAAAAAAAAAAAbf();

        /// <summary>Drops the pending callbacks and goes back to the None state.</summary>
        void AAAAAAAAAAAAAAAAAAAAAs();

        /// <summary>True when an advert of this type is loaded.</summary>
        bool AAAAAAAAAAAAAAAAAbdf(AdType type);

        /// <summary>Called every frame: moves the current advert on a step.</summary>
        void AAAAAAAAAAAAAAih();

        /// <summary>Shows an advert; the callback gets its result. False when it was not shown.</summary>
        bool AAAAAAAAAAAAAAAAbek(AdType type, Action<AdStateResult> callback);

        /// <summary>Ends an advert whose result never came back (after the game regains focus).</summary>
        void AAAAAAAAAAAAAAAbcl(AdType type);

        event Action<AdvertStateInfo> ChangeState;
    }
}
