/*
 * Drives Appodeal interstitial and rewarded video ads behind the IAdvertCernel interface and
 * reports their progress as AdvertStateInfo through the ChangeState event. Initialization passes
 * m_Key to Appodeal and registers one AppodealCallbacks instance for both kinds of ad. A show
 * request finds the AppodealAdNode for the requested AdType, checks Appodeal.isLoaded with the
 * node's ID and then calls Appodeal.show. SDK callbacks call SetState with End and a result, and
 * repeated calls of AAAAAAAAAAAAAAih then step the state from End to Closed to None, completing
 * and resetting the node on the way. The show time is kept in m_DateTime, so an unfinished
 * rewarded video closed within 15 seconds counts as skipped.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Advertising
{
    public class AppodealAdCernel : MonoBehaviour, IAdvertCernel
    {
        /// <summary>
        /// While false, ShowAdvert publishes the Begin state before calling Appodeal.show; when
        /// true, that step is left out.
        /// </summary>
        private static bool m_IsEditor = false;

        /// <summary>
        /// Appodeal app key set in the Unity inspector; when it is null or empty,
        /// Appodeal.initialize is not called and an error is logged instead.
        /// </summary>
        [SerializeField] private string m_Key;

        #region AdvertNode
        /// <summary>
        /// Pairs an AdType with the numeric ID that is handed to Appodeal.isLoaded and
        /// Appodeal.show for that type.
        /// </summary>
        private class AppodealAdNode : AdvertNode
        {
            public int AppodealAdID;
            public AdType Type;

            /// <summary>
            /// Exposes the shared static AdvertNode.isCalled flag, which CheckCallback reads before
            /// every show request.
            /// </summary>
            public static bool Static_IsCallBack
            {
                get { return AdvertNode.isCalled; }
            }
        }
        #endregion

        #region AppodealCallbacks
        /// <summary>
        /// A single instance receives both interstitial and rewarded video events and turns them
        /// into SetState calls on the owning component.
        /// </summary>
        private class AppodealCallbacks : IInterstitialAdListener, IRewardedVideoAdListener
        {
            private AppodealAdCernel m_AdCernel;

            public AppodealCallbacks(AppodealAdCernel adCernel)
            {
                m_AdCernel = adCernel;
            }

            /// <summary>
            /// Gates every Debug.LogError line in these callbacks; while it is false, nothing is
            /// logged.
            /// </summary>
            private static bool m_IsLogEnabled = false;

            #region IInterstitialAdListener
            void IInterstitialAdListener.AAAAAAAAAAAAAAAAAbdt() { }

            /// <summary>
            /// This is the only interstitial member that does anything: it ends the interstitial
            /// with Finish, and the other interstitial members are empty.
            /// </summary>
            void IInterstitialAdListener.AAAAAAAAAAAAAAAAAAAbcp()
            {
                m_AdCernel.SetState(AdType.INTERSTITIAL, StateAdvert.End, AdStateResult.Finish);
            }

            void IInterstitialAdListener.AAAAAAAAAAAAAbdw() { }

            void IInterstitialAdListener.AAAAAAAAAAAAAAbeh(bool isPrecache) { }

            void IInterstitialAdListener.AAAAAAAAAAAAAAAAAAAAbcs() { }
            #endregion IInterstitialAdListener

            #region IRewardedVideoAdListener
            /// <summary>
            /// The result is Finish when finished is true. Otherwise it is Skip if MarkShowTime ran
            /// less than 15 seconds ago, and Finish if not. For example, a video closed unfinished
            /// 10 s after it was shown gives Skip, and one closed unfinished after 20 s gives
            /// Finish. AAAAAAAAAAAAAAAbcl also calls this directly with false.
            /// </summary>
            void IRewardedVideoAdListener.AAAAAAAAAAAAAAAbdc(bool finished)
            {
                if (m_IsLogEnabled)
                {
                    Debug.LogError("onRewardedVideoClosed=" + finished + " " + m_AdCernel.TotalSeconds);
                }

                var state = AdStateResult.Finish;

                if (!finished)
                {
                    bool b = m_AdCernel.IsShownLessThan(15);
                    if (b)
                    {
                        state = AdStateResult.Skip;
                    }

                    if (m_IsLogEnabled)
                    {
                        Debug.LogError("onRewardedVideoClosed_false=" + state);
                    }
                }

                m_AdCernel.SetState(AdType.REWARDED_VIDEO, StateAdvert.End, state);
            }

            /// <summary>
            /// Only logs, so a pending show is not ended here.
            /// </summary>
            void IRewardedVideoAdListener.AAAAAAAAAAAAAAAAAAAbct()
            {
                if (m_IsLogEnabled)
                {
                    Debug.LogError("onRewardedVideoFailedToLoad=" + m_AdCernel.TotalSeconds);
                }
            }

            /// <summary>
            /// Ends the rewarded video with Finish whatever amount and name hold. If another
            /// handler later reports Finish as well, SetState sees no change and raises no second
            /// event.
            /// </summary>
            void IRewardedVideoAdListener.AAAAAAAAAAAAAAAAAAbbx(double amount, string name)
            {
                if (m_IsLogEnabled)
                {
                    Debug.LogError("onRewardedVideoFinished=" + m_AdCernel.TotalSeconds);
                }

                m_AdCernel.SetState(AdType.REWARDED_VIDEO, StateAdvert.End, AdStateResult.Finish);

            }

            void IRewardedVideoAdListener.AAAAAAAAAAAAAAAAAAAbcs(bool isPrecache)
            {
                if (m_IsLogEnabled)
                {
                    Debug.LogError("onRewardedVideoLoaded=" + m_AdCernel.TotalSeconds);
                }
            }

            /// <summary>
            /// Restarts the 15-second window at this callback, so skip detection counts from here
            /// rather than from the show request.
            /// </summary>
            void IRewardedVideoAdListener.AAAAAAAAAAAAAAAAAAbbw()
            {
                m_AdCernel.MarkShowTime();

                if (m_IsLogEnabled)
                {
                    Debug.LogError("onRewardedVideoShown=" + m_AdCernel.TotalSeconds);
                }
            }
            #endregion IRewardedVideoAdListener
        }
        #endregion

        #region Variables
        private AppodealCallbacks m_InnerCallBacks;
        /// <summary>
        /// Last published state; SetState compares new values against it to suppress duplicate
        /// ChangeState events.
        /// </summary>
        private AdvertStateInfo m_State;

        /// <summary>
        /// Time of the last MarkShowTime call. Before any call it holds DateTime's default value,
        /// so IsShownLessThan returns false.
        /// </summary>
        private System.DateTime m_DateTime;
        /// <summary>
        /// Holds one node per AdType; every lookup scans the list from the end and takes the first
        /// match.
        /// </summary>
        private List<AppodealAdNode> m_AdInfo;

        #region Time
        /// <summary>
        /// Base time for TotalSeconds, whose value appears here only in the callback log lines.
        /// </summary>
        private static System.DateTime m_BeginTime;
        #endregion
        #endregion Variables

        /// <summary>
        /// Starts in the NONE/None/None state with one rewarded video node and one interstitial
        /// node.
        /// </summary>
        public AppodealAdCernel()
        {
            m_State = new AdvertStateInfo(AdType.NONE, StateAdvert.None, AdStateResult.None);
            m_AdInfo = new List<AppodealAdNode>(2)
                        {
                            new AppodealAdCernel.AppodealAdNode() {Type = AdType.REWARDED_VIDEO, AppodealAdID = 128},
                            new AppodealAdCernel.AppodealAdNode() {Type = AdType.INTERSTITIAL, AppodealAdID=3}
                         };
        }

        /// <summary>
        /// May run more than once: the callbacks object is created only on the first call, but both
        /// listeners are registered on every call, even when the key is empty. The third argument
        /// is true only when HandlerGDPR.GDPR equals 1.
        /// </summary>
        void IAdvertCernel.AAAAAAAAAAAAAAAAAbf()
        {
            if (!string.IsNullOrEmpty(m_Key))
            {
                Appodeal.initialize(m_Key, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO, HandlerGDPR.GDPR == 1);
            }
            else
            {
                Debug.LogError("AdvertKey is empty");
            }
          
            if (m_InnerCallBacks == null)
            {
                m_InnerCallBacks = new AppodealCallbacks(this);
            }

            Appodeal.setRewardedVideoCallbacks(m_InnerCallBacks);
            Appodeal.setInterstitialCallbacks(m_InnerCallBacks);
        }

        /// <summary>
        /// Resets every node and returns the published state to NONE/None/None, the same steps as
        /// ResetAdverts.
        /// </summary>
        void IAdvertCernel.AAAAAAAAAAAAAAAAAAAAAs()
        {
            for (int i = m_AdInfo.Count - 1; i >= 0; i--)
            {
                m_AdInfo[i].Reset();
            }

            SetState(AdType.NONE, StateAdvert.None, AdStateResult.None);
        }

        /// <summary>
        /// Returns Appodeal's loaded status for the node of the given type, or false when no node
        /// has that type, such as AdType.NONE.
        /// </summary>
        bool IAdvertCernel.AAAAAAAAAAAAAAAAAbdf(AdType type)
        {
            for (int i = m_AdInfo.Count - 1; i >= 0; i--)
            {
                if (m_AdInfo[i].Type == type)
                {
                    return IsAppodealLoaded(m_AdInfo[i].AppodealAdID);
                }
            }

            return false;
        }

        /// <summary>
        /// Each call advances the published state one step for the node whose type matches it. End
        /// completes the node with the stored result and moves to Closed, keeping that result;
        /// Closed resets the node and goes back to NONE/None/None. So a rewarded video that ended
        /// with Skip needs two calls to return to idle, and while the type is NONE no node matches
        /// and nothing happens.
        /// </summary>
        void IAdvertCernel.AAAAAAAAAAAAAAih()
        {
            for (int i = m_AdInfo.Count - 1; i >= 0; i--)
            {
                if (m_AdInfo[i].Type == m_State.AdvertType)
                {
                    if (m_State.StateAdvert == StateAdvert.End)
                    {
                        m_AdInfo[i].Complete(m_State.Result);
                        SetState(m_State.AdvertType, StateAdvert.Closed, m_State.Result);
                    }
                    else if (m_State.StateAdvert == StateAdvert.Closed)
                    {
                        m_AdInfo[i].Reset();
                        SetState(AdType.NONE, StateAdvert.None, AdStateResult.None);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// When CheckCallback returns true, the request is refused with false after NoShow has
        /// already been reported to the callback. Otherwise the node for the type is shown; a type
        /// with no node returns false without invoking the callback.
        /// </summary>
        bool IAdvertCernel.AAAAAAAAAAAAAAAAbek(AdType type, Action<AdStateResult> callback)
        {
            if (CheckCallback(callback))
            {
                return false;
            }

            for (int i = m_AdInfo.Count - 1; i >= 0; i--)
            {
                if (m_AdInfo[i].Type == type)
                {
                    return ShowAdvert(m_AdInfo[i], callback);
                }
            }

            return false;
        }

        /// <summary>
        /// Forces an end for the given type unless its node reports IsCallBack. A rewarded video
        /// goes through the close handler with finished set to false, so the 15-second rule picks
        /// Skip or Finish. An interstitial ends with Error, and other types do nothing.
        /// </summary>
        void IAdvertCernel.AAAAAAAAAAAAAAAbcl(AdType type)
        {
            for (int i = m_AdInfo.Count - 1; i >= 0; i--)
            {
                if (m_AdInfo[i].Type == type)
                {
                    var info = m_AdInfo[i];

                    if (info.IsCallBack)
                    {
                        return;
                    }

                    if (type == AdType.REWARDED_VIDEO)
                    {
                        IRewardedVideoAdListener listener = m_InnerCallBacks;

                        if (listener != null)
                        {
                            listener.AAAAAAAAAAAAAAAbdc(false);
                        }
                    }
                    else if (type == AdType.INTERSTITIAL)
                    {
                        SetState(AdType.INTERSTITIAL, StateAdvert.End, AdStateResult.Error);
                    }
                }
            }
        }

        public void ResetAdverts()
        {
            for (int i = m_AdInfo.Count - 1; i >= 0; i--)
            {
                m_AdInfo[i].Reset();
            }

            SetState(AdType.NONE, StateAdvert.None, AdStateResult.None);
        }

        /// <summary>
        /// Seconds elapsed since the static m_BeginTime, both measured in UTC.
        /// </summary>
        public double TotalSeconds
        {
            get
            {
                return (DateTime.UtcNow - m_BeginTime).TotalSeconds;
            }
        }

        /// <summary>
        /// Show Advert
        /// </summary>
        private bool ShowAdvert(AppodealAdNode node, Action<AdStateResult> callback)
        {
            // The node is reset before the load check, so a failed attempt also clears its earlier
            // state.
            node.Reset();

            bool success = IsAppodealLoaded(node.AppodealAdID);

            if (success)
            {
                // Starts the skip window at the show request, in case the shown callback does not
                // arrive.
                MarkShowTime();

                node.SetCallBack(callback);

                if (!m_IsEditor)
                {
                    SetState(node.Type, StateAdvert.Begin, AdStateResult.NoShow);
                }

                ShowAppodeal(node.AppodealAdID);
            }else
            {
                // When the ad is not loaded, the callback receives NoLoad directly and no state is
                // published.
                if (callback != null)
                {
                    callback(AdStateResult.NoLoad);
                }
            }

            return success;
        }

        private void SetState(AdType advertType, StateAdvert stateAdvert, AdStateResult result)
        {
            // Raises ChangeState only when at least one of the three fields differs, so repeated
            // identical calls stay silent.
            var isChanged = m_State.AdvertType != advertType || m_State.StateAdvert != stateAdvert || !(m_State.Result == result);

            if (isChanged)
            {
                m_State.AdvertType = advertType;
                m_State.StateAdvert = stateAdvert;
                m_State.Result = result;

                if (ChangeState != null)
                {
                    ChangeState(m_State);
                }
            }
        }

        /// <summary>
        /// Применяется для проверки того, что колбек отвечает датчей рекламы
        /// </summary>
        private bool CheckCallback(Action<AdStateResult> callback)
        {
            // Returns true, which makes the caller refuse, when the shared flag is false; in that
            // case a non-null callback is told NoShow.
            bool isValid = AppodealAdNode.Static_IsCallBack == false;

            if (isValid && callback != null)
            {
                callback(AdStateResult.NoShow);
            }

            return isValid;
        }

        #region Time
        private void MarkShowTime()
        {
            m_DateTime = System.DateTime.UtcNow;
        }

        /// <summary>
        /// Compares the UTC time elapsed since the last MarkShowTime with the limit; the close
        /// handler passes 15 seconds.
        /// </summary>
        private bool IsShownLessThan(double seconds)
        {
            var time = System.DateTime.UtcNow - m_DateTime;
            return time.TotalSeconds < seconds;
        }
        #endregion

        /// <summary>
        /// The argument is the node's AppodealAdID, not an AdType value.
        /// </summary>
        private void ShowAppodeal(int adType)
        {
            Appodeal.show(adType);
        }

        private bool IsAppodealLoaded(int adType)
        {
            return Appodeal.isLoaded(adType);
        }

        #region Events
        /// <summary>
        /// Receives m_State each time SetState changes it.
        /// </summary>
        public event Action<AdvertStateInfo> ChangeState;
        #endregion Event
    }
}
