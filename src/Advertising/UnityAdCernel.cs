/*
 * Shows Unity Ads advertisements through one AdvertNode and reports them through ChangeState as
 * rewarded video states, whatever AdType is requested. Awake wires m_ShowOptions.resultCallback to
 * OnShowResult. A show request checks the node flag and Advertisement.IsReady, stores the
 * callback, publishes Begin and calls Advertisement.Show. OnShowResult maps the Unity Ads result
 * to an AdStateResult, completes the node, publishes End and resets the node at once, so the step
 * method has nothing to do.
 */
using System;
using UnityEngine;

namespace Advertising
{
    /// <summary>
    /// Advert shown through Unity Ads
    /// </summary>
    public class UnityAdCernel : MonoBehaviour, IAdvertCernel
    {
        #region Variables
        /// <summary>
        /// See parameter in unity inspector
        /// </summary>
        [SerializeField] private string m_GameID;
        /// <summary>
        /// See parameter in unity inspector
        /// </summary>
        [SerializeField] private bool m_TestMode;

        private Action<AdStateResult> m_AdCallback;
        /// <summary>
        /// Shared by every show; it carries no result callback until Awake assigns OnShowResult.
        /// </summary>
        private UnityEngine.Advertisements.ShowOptions m_ShowOptions = new UnityEngine.Advertisements.ShowOptions();
        /// <summary>
        /// Single node used for every ad type; it holds the caller's callback between Show and
        /// OnShowResult.
        /// </summary>
        private AdvertNode m_AdNode = new AdvertNode();

        private AdvertStateInfo m_State = new AdvertStateInfo(AdType.NONE, StateAdvert.None, AdStateResult.None);
        #endregion Variables
        /// <summary>
        /// Initializes only once: later calls return while Advertisement.isInitialized is true.
        /// </summary>
        void IAdvertCernel.AAAAAAAAAAAAAAAAAbf()
        {
            if (UnityEngine.Advertisements.Advertisement.isInitialized)
            {
                return;
            }

            UnityEngine.Advertisements.Advertisement.Initialize(m_GameID, m_TestMode);
        }

        /// <summary>
        /// Ignores type and reports the parameterless Advertisement.IsReady.
        /// </summary>
        bool IAdvertCernel.AAAAAAAAAAAAAAAAAbdf(AdType type)
        {
            return IsReady;
        }

        /// <summary>
        /// Ends the current show as Failed, which OnShowResult turns into Error unless the node
        /// reports IsCallBack.
        /// </summary>
        void IAdvertCernel.AAAAAAAAAAAAAAAbcl(AdType type)
        {
            OnShowResult(UnityEngine.Advertisements.ShowResult.Failed);
        }

        void IAdvertCernel.AAAAAAAAAAAAAAAAAAAAAs()
        {
            m_AdNode.Reset();
        }

        /// <summary>
        /// Empty, because OnShowResult already publishes End and resets the node in one go.
        /// </summary>
        void IAdvertCernel.AAAAAAAAAAAAAAih()
        {

        }

        private bool IsReady
        {
            get
            {
                bool isReady = UnityEngine.Advertisements.Advertisement.IsReady();

                return isReady;
            }
        }

        /// <summary>
        /// The type is not used, and every show is published as REWARDED_VIDEO. When the ad is not
        /// ready, false is returned and the callback is not invoked.
        /// </summary>
        bool IAdvertCernel.AAAAAAAAAAAAAAAAbek(AdType type, Action<AdStateResult> callback)
        {
            if(CheckCallback(callback))
            {
                return false;
            }

            bool success = IsReady;

            if (success)
            {
                m_AdNode.SetCallBack(callback);

                SetState(AdType.REWARDED_VIDEO, StateAdvert.Begin, AdStateResult.NoShow);
                UnityEngine.Advertisements.Advertisement.Show(m_ShowOptions);
            }

            return success;
        }

        /// <summary>
        /// Does nothing when the node reports IsCallBack. Finished maps to Finish, Skipped to Skip,
        /// Failed to Error, and any other value to None.
        /// </summary>
        private void OnShowResult(UnityEngine.Advertisements.ShowResult showResult)
        {
            if (m_AdNode.IsCallBack)
            {
                return;
            }

            AdStateResult state = AdStateResult.None;
            if (showResult == UnityEngine.Advertisements.ShowResult.Finished)
            {
                state = AdStateResult.Finish;
            }
            else if (showResult == UnityEngine.Advertisements.ShowResult.Skipped)
            {
                state = AdStateResult.Skip;
            }
            else if (showResult == UnityEngine.Advertisements.ShowResult.Failed)
            {
                state = AdStateResult.Error;
            }

            m_AdNode.Complete(state);

            SetState(AdType.REWARDED_VIDEO, StateAdvert.End, state);

            // The reset comes after SetState, so the node is cleared while the published state
            // stays at End until the next show.
            m_AdNode.Reset();
        }

        private void SetState(AdType advertType, StateAdvert stateAdvert, AdStateResult result)
        {
            // Raises ChangeState only when at least one field differs from the last published
            // state.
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
            // Makes the caller refuse when the node flag is false, after telling a non-null
            // callback NoShow.
            bool isValid = m_AdNode.IsCallBack == false;

            if (isValid && callback != null)
            {
                callback(AdStateResult.NoShow);
            }

            return isValid;
        }

        #region Unity
        private void Awake()
        {
            m_ShowOptions.resultCallback = OnShowResult;
        }
        #endregion Unity

        #region Events
        /// <summary>
        /// Receives m_State each time SetState changes it.
        /// </summary>
        public event Action<AdvertStateInfo> ChangeState;

        #endregion Event
    }
}
