/*
 * Implements IAdvertCernel with no ad to show, so each request completes at once. AdvertStateInfo
 * carries the ad type, stage and result passed to ChangeState. The kernel keeps one such value,
 * edits its fields in place and raises the event after each step, ending each sequence on the
 * all-None state.
 */
using System;

namespace Advertising
{
    /// <summary>
    /// Because this is a struct, each ChangeState raise hands subscribers a copy, so later edits to
    /// stateInfo leave a value already received unchanged.
    /// </summary>
    public struct AdvertStateInfo
    {
        public AdType AdvertType;
        public StateAdvert StateAdvert;
        public AdStateResult Result;

        public AdvertStateInfo(AdType adType, StateAdvert stateAdvert, AdStateResult result)
        {
            AdvertType = adType;
            StateAdvert = stateAdvert;
            Result = result;
        }
    }

    internal class EmptyAdCernel : IAdvertCernel
    {
        private AdvertNode node = new AdvertNode();

        private AdvertStateInfo stateInfo = new AdvertStateInfo();

        public event Action<AdvertStateInfo> ChangeState;

        void IAdvertCernel.AAAAAAAAAAAAAAAAAbf()
        {

        }

        void IAdvertCernel.AAAAAAAAAAAAAAAAAAAAAs()
        {
            stateInfo.StateAdvert = StateAdvert.None;
            stateInfo.AdvertType = AdType.NONE;
            stateInfo.Result = AdStateResult.None;
            if ((object)ChangeState != null) ChangeState(stateInfo);
        }

        void IAdvertCernel.AAAAAAAAAAAAAAih()
        {
        }

        /// <summary>
        /// Runs the whole show sequence synchronously and returns true. Subscribers see Begin, then
        /// End and Closed with Finish, then the reset state. The caller's callback receives Finish
        /// between Begin and End.
        /// </summary>
        bool IAdvertCernel.AAAAAAAAAAAAAAAAbek(AdType adType, Action<AdStateResult> callback)
        {
            node.SetCallBack(callback);

            stateInfo.Result = AdStateResult.None;
            stateInfo.AdvertType = adType;
            stateInfo.StateAdvert = StateAdvert.Begin;
            if ((object)ChangeState != null) ChangeState(stateInfo);

            node.Complete(AdStateResult.Finish);

            stateInfo.StateAdvert = StateAdvert.End;
            stateInfo.Result = AdStateResult.Finish;
            if ((object)ChangeState != null) ChangeState(stateInfo);
            stateInfo.StateAdvert = StateAdvert.Closed;
            if ((object)ChangeState != null) ChangeState(stateInfo);

            stateInfo.StateAdvert = StateAdvert.None;
            stateInfo.AdvertType = AdType.NONE;
            stateInfo.Result = AdStateResult.None;
            if ((object)ChangeState != null) ChangeState(stateInfo);

            return true;
        }

        /// <summary>
        /// Answers true for every ad type, NONE included.
        /// </summary>
        bool IAdvertCernel.AAAAAAAAAAAAAAAAAbdf(AdType adType)
        {
            return true;
        }
        
        /// <summary>
        /// Completes any pending callback with Finish before raising Closed, then raises the reset
        /// state.
        /// </summary>
        void IAdvertCernel.AAAAAAAAAAAAAAAbcl(AdType adType)
        {
            stateInfo.AdvertType = adType;
            stateInfo.Result = AdStateResult.Finish;
            stateInfo.StateAdvert = StateAdvert.Closed;
            node.Complete(AdStateResult.Finish);
            if ((object)ChangeState != null) ChangeState(stateInfo);
            stateInfo.StateAdvert = StateAdvert.None;
            stateInfo.AdvertType = AdType.NONE;
            stateInfo.Result = AdStateResult.None;
            if ((object)ChangeState != null) ChangeState(stateInfo);
        }
    }
}
