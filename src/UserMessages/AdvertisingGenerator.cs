/*
 * Builds offers that show user messages, and schedules ads. OffersBuilder gathers a show module, a
 * Period and an optional extra condition, then builds one OfferControl. It returns that same
 * control until Builder or Reset clears it. OfferControl allows a show only when its period has
 * passed and the condition holds, and restarts the period after a successful show. OfferShowModule
 * keeps one message parameter per message type and hands the match to ShowMessage. AdGenerator is
 * a singleton that starts interstitial or rewarded ads through the ad kernel, gated by a cooldown
 * and by block events, and in Update counts down both the cooldown and a timer that starts an ad
 * automatically.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

#region Builders

namespace UserMessages
{
	/// <summary>
	/// Setters return the same instance so calls chain; once built, the setters leave the fields
	/// unchanged.
	/// </summary>
	public class OffersBuilder
	{
		#region Privates

		#region Cache

		/// <summary>
		/// Set by Build; while true, Build returns the cached control.
		/// </summary>
		private bool IsBuild_;

		#endregion

		#region Incoming

		private TypeOffer Type;
		private ShowTypeOffer ShowType;
		private TypeUserMessage messageType;

		#endregion

		#region IsBuild

		private OfferInfo offerInfo;
		private OfferControl _offerControl;
		private Period period;
		private Func<bool> additionalLimited;
		private string mainInfoMessage;
		private string mainInfoDescription;

		#endregion

		#endregion

		/// <summary>
		/// Without a later Builder call, SetModuleSHow copies the default ShowType and message
		/// type.
		/// </summary>
		public OffersBuilder() {}
		
		public OffersBuilder(TypeOffer type, ShowTypeOffer showType, TypeUserMessage messageType) =>
			Builder(type, showType, messageType);

		#region Methods

		public bool IsBuild => IsBuild_;
		/// <summary>
		/// Stores the incoming values, then Reset drops everything from a previous build, so one
		/// builder can be reused for another offer.
		/// </summary>
		public OffersBuilder Builder(TypeOffer type, ShowTypeOffer showType, TypeUserMessage messageType) {
			Type = type;
			ShowType = showType;
			this.messageType = messageType;
			Reset();
			return this;
		}
		public OffersBuilder Reset() {
			offerInfo = null;
			_offerControl = null;
			period = null;
			additionalLimited = null;
			IsBuild_ = false;
			mainInfoMessage = mainInfoDescription = null;
			return this;
		}

		/// <summary>
		/// Not blocked after Build, but the text only reaches a control on the first Build after
		/// Reset or Builder, because a built builder returns its cached control.
		/// </summary>
		public OffersBuilder SetMessageInfo(string message, string description) {
			mainInfoMessage = message;
			mainInfoDescription = description;
			return this;
		}
		
		private OffersBuilder NotThisIsBuilt() => this;

		/// <summary>
		/// Copies ShowType and messageType as they are now, and Builder nulls offerInfo, so this
		/// has to come after Builder.
		/// </summary>
		public OffersBuilder SetModuleSHow(IShow ShowModule) {
			if (IsBuild_) return NotThisIsBuilt();
			
			offerInfo = new OfferInfo
			{
				m_ShowType = ShowType,
				m_TypeMessage = messageType,
				ShowModule = ShowModule
			};

			return this;
		}

		public OffersBuilder SetPeriod(float day)
		{
			if (IsBuild_) return NotThisIsBuilt();

			period = new Period(day);
			return this;
		}

		public OffersBuilder AdditionalConditions(Func<bool> Additional_Used_Condition)
		{
			if (IsBuild_) return NotThisIsBuilt();

			additionalLimited = Additional_Used_Condition;
			return this;
		}
		/// <summary>
		/// Passes offerInfo and period through as they are, and OfferControl dereferences both when
		/// showing, so SetModuleSHow and SetPeriod must run first.
		/// </summary>
		public OfferControl Build()
		{
			if (IsBuild_) return _offerControl;

			_offerControl = new OfferControl(Type, offerInfo, period, additionalLimited);
			_offerControl.SetInfoShow(mainInfoMessage, mainInfoDescription);

			IsBuild_ = true;

			return _offerControl;
		} 
		#endregion
	}

	/// <summary>
	/// Holds at most one DefaultUserMessageParams per TypeUserMessage, because AddInfo replaces a
	/// match instead of adding.
	/// </summary>
	public class OfferShowModule : IShow
	{
		#region Privates

		private readonly List<DefaultUserMessageParams> ModuleParams = new List<DefaultUserMessageParams>(5);
		#endregion

		public Action<DefaultUserMessageParams> ShowMessage;

		/// <summary>
		/// Because types are unique in the list, scanning from the end finds the same entry as
		/// scanning from the start.
		/// </summary>
		private bool TryGetInfoMessage(TypeUserMessage typeMessage, out DefaultUserMessageParams temp)
		{
			for (int i = ModuleParams.Count - 1; i >= 0; i--)
			{
				if(ModuleParams[i].TypeMessage == typeMessage) {
					temp = ModuleParams[i];
					return temp != null;
				}
			}
			temp = null;
			return false;
		}
		/// <summary>
		/// Returns false without a lookup when no ShowMessage handler is attached; otherwise true
		/// only if a message of that type was found and passed to the handler.
		/// </summary>
		public bool Show(TypeUserMessage TypeMessage)
		{
			if (ShowMessage == null)
				return false;

			bool Can_msg = TryGetInfoMessage(TypeMessage, out DefaultUserMessageParams msg);
			
			if (Can_msg)
				ShowMessage(msg);
			
			return Can_msg;
		}
		/// <summary>
		/// Null is ignored; a parameter whose type is already present replaces the old one in
		/// place, so the latest registration wins.
		/// </summary>
		public OfferShowModule AddInfo(DefaultUserMessageParams parameterMsg)
		{
			if (parameterMsg == null) return this;

			TypeUserMessage typeMess = parameterMsg.TypeMessage;

			for (int i = ModuleParams.Count - 1; i >= 0; i--)
				if(ModuleParams[i].TypeMessage == typeMess){
					ModuleParams[i] = parameterMsg;
					return this;
				}

			ModuleParams.Add(parameterMsg);
			return this;
		}
	}
}

#endregion

#region Offer

namespace UserMessages
{
	/// <summary>
	/// Decides whether an offer may be shown from its Period and an optional extra condition.
	/// </summary>
	public class OfferControl : IOffer
	{
		#region Private Fields
		private TypeOffer Type_;
		private Func<bool> AdditionalCondition;

		private string Event_;
		private string Description_;

		private OfferInfo OfferInfo;
		private Period _period;
		#endregion

		public OfferControl(TypeOffer TypeOffer, OfferInfo OfferInfo, Period Period, Func<bool> AdditionalLimited = null)
		{
			Type_ = TypeOffer;
			this.OfferInfo = OfferInfo;
			_period = Period;
			AdditionalCondition = AdditionalLimited;
		}
		public string Event {
			get { return Event_; }
		}
		public string Description {
			get { return Description_; }
		}
		public void SetInfoShow(string message, string description)
		{
			Event_ = message;
			Description_ = description;
		}

		public TypeOffer Type {
			get { return Type_; }
		}

		/// <summary>
		/// A null condition counts as true, and the condition is only evaluated once the period has
		/// passed.
		/// </summary>
		public bool CanShow {
			get { return _period.IsPeriodPassed() && (AdditionalCondition == null || AdditionalCondition());}
		}
		public ShowTypeOffer ShowType {
			get { return OfferInfo.m_ShowType;}
		}
		public TypeUserMessage MessageType {
			get { return OfferInfo.m_TypeMessage;}
		}

		/// <summary>
		/// A forced show skips CanShow and leaves the period alone; a normal show restarts the
		/// period only when OfferInfo.Show reports true.
		/// </summary>
		public bool Show(bool force = false)
		{
			if (force) return OfferInfo.Show();

			bool needShow = CanShow;

			if (needShow) {
				needShow = OfferInfo.Show();
				if (needShow)
					_period.Start();
			}
			
			return needShow;
		}
	}
}

#endregion

/// <summary>
/// Static entry points first check Can and report false to the callback when there is no instance.
/// </summary>
public class AdGenerator : MonoBehaviour {

	public static AdGenerator I;
	
	/// <summary>
	/// Assigned in Start, not Awake, so a call that reaches it between the two finds it null.
	/// </summary>
	Advertising.IAdvertCernel AdCernel;

	/// <summary>
	/// When true, Update still ticks the kernel but freezes both timers.
	/// </summary>
	[SerializeField] private bool stop = false;

	#region Block

	/// <summary>
	/// Handlers added through AddBlockShowAnyAD are also added to both per-type block events.
	/// </summary>
	private static Func<bool> m_AddBlockShowAnyAD;
    /// <summary>
    /// Removing before adding leaves each handler attached once per event, even when it is added
    /// again.
    /// </summary>
    public static event Func<bool> AddBlockShowAnyAD
    {
        add
        {
            if (value == null) return;

	        AddBlockShowReward -= value;
	        AddBlockShowReward += value;

	        AddBlockShowInterstitial -= value;
	        AddBlockShowInterstitial += value;

	        m_AddBlockShowAnyAD -= value;
	        m_AddBlockShowAnyAD += value;
        }
        remove
        {
            if (value == null) return;

            AddBlockShowReward -= value;
            AddBlockShowInterstitial -= value;

            m_AddBlockShowAnyAD -= value;
        }
    }
    /// <summary>
    /// A handler returning true allows a show; with several handlers, invoking the event yields
    /// only the last handler's result.
    /// </summary>
    public static event Func<bool> AddBlockShowReward;
    public static event Func<bool> AddBlockShowInterstitial;
    

    #endregion

    
	[SerializeField] private float MinTimeRewardVideo = 180, MaxTimeRewardVideo = 300;
	[SerializeField] private float MinTimeBetweenAd = 25, MaxTimeBetweenAd = 30;
	
	/// <summary>
	/// timer counts down the cooldown after an ad; timerForRandomAD counts down to the next
	/// automatic Start_Ad.
	/// </summary>
	private float timer, timerForRandomAD;
	
    /// <summary>
    /// False during the cooldown after a finished or skipped ad; the Forced flag bypasses it.
    /// </summary>
    bool isCanShow = true;
    /// <summary>
    /// Holds a single pending callback, so a new show started before the result arrives replaces
    /// the earlier one.
    /// </summary>
    private Action<bool> m_CallBack;

	/// <summary>
	/// Last ad type reported by the kernel; it is consumed and reset to NONE when focus returns.
	/// </summary>
	Advertising.AdType m_AdType;
	Coroutine m_CoroutineDeferredClosedAD = null;
	YieldInstruction yi = new WaitForEndOfFrame();
    #region ApprovalForDisplay
    public static bool Can => I != null && I.gameObject != null;

    public bool Stop { get => stop; set => stop = value; }

    #region one
    /// <summary>
    /// Проверить и показать Ad
    /// </summary>
    /// <param name="Forced">показать, даже если не истекло время между рекламами</param>
    public static bool ShowAd(bool Forced = false, Action<bool> callBack = null) {

	    // With no instance the callback is called here; otherwise Start_Interstitial calls it when
	    // it refuses.
	    bool can = Can;
	    if (can) {
			can = I.Start_Interstitial(Forced, callBack);
	    }
	    else {
		    if (callBack != null)
				callBack(false);
	    }

	    return can;
	}

	/// <summary>
	/// Проверить и показать рекламу за вознаграждение
	/// </summary>
	/// <param name="Forced">показать, даже если не истекло время между рекламами</param>
	/// <returns>если показ рекламы был запущен</returns>
	public static bool ShowReward(bool Forced = false, Action<bool> callBack = null) {

	    bool can = Can;
	    if (can) {
			can = I.Start_Rewarded(Forced, callBack);
	    }
	    else {
		    if (callBack != null)
		    	callBack(false);
	    }

	    return can;
	}
    
    /// <summary>
    /// Проверить и показать любую доступную рекламу
    /// </summary>
    /// <param name="Forced">показать, даже если не истекло время между рекламами</param>
    /// <returns>если показ рекламы был запущен</returns>
    public static bool ShowAnyAd(bool Forced = false, int first_method = -1, Action<bool> callBack = null) {

	    bool can = Can;
	    if (can) {
		    return I.Start_Ad(Forced, first_method, callBack);
	    }
	    
	    if (callBack != null)
		    callBack(false);

	    return can;
    }
    
    #endregion
    
    #region two

    /// <summary>
    /// Проверить, можно ли показать Ad
    /// </summary>
    /// <param name="Forced">не учитывать время между рекламами</param>
    public static bool CanShowAd(bool Forced = false) => Can && I.CanShowing_Interstitial(Forced);

    /// <summary>
    /// Проверить, можно ли показать рекламу за вознаграждение
    /// </summary>
    /// <param name="Forced">не учитывать время между рекламами</param>
    public static bool CanShowReward(bool Forced = false) => Can && I.CanShowing_Rewarded(Forced);
    
    /// <summary>
    /// Проверить, можно ли показать любую рекламу
    /// </summary>
    /// <param name="Forced">не учитывать время между рекламами</param>
    public static bool CanShowAnyAd(bool Forced = false, int first_method = -1) => Can && I.CanShowing_Ad(Forced, first_method);
    #endregion
    #endregion

    #region MonoBehaviours
    private void Awake() => I = this;
    private void Start() {
	    // The float Random.Range includes both ends, so 180 and 300 give a value from 180 to 301.
	    timerForRandomAD = Random.Range(MinTimeRewardVideo, MaxTimeRewardVideo + 1);
	    SubscribeOnApplicationState(true);
	    // ChangeState reports are used only to remember the ad type and to cancel a pending
	    // deferred call when an ad closes.
	    AdCernel = Advertising.InitAdCernel.GetAdvertCernel;
	    AdCernel.ChangeState += CallBackForAD;
    }

    /// <summary>
    /// Clears the static block events, so their handlers have to be added again for a new instance.
    /// </summary>
    void OnDestroy() {
	    AdCernel.ChangeState -= CallBackForAD;
	    SubscribeOnApplicationState(false);
	    isCanShow = true;
	    StopAllCoroutines();
	    
	    m_AddBlockShowAnyAD = null;
	    AddBlockShowReward = null;
	    AddBlockShowInterstitial = null;
    }
    /// <summary>
    /// Removing first keeps at most one subscription, whether it is called with true or false.
    /// </summary>
    private void SubscribeOnApplicationState(bool state) {
	    ControllerFocusApplication.ChangeFocus -= ApplicationChangeFocus;

	    if (state == true)
		    ControllerFocusApplication.ChangeFocus += ApplicationChangeFocus;
    }
    /// <summary>
    /// A Closed state cancels the deferred focus call, so the queued kernel call is dropped once
    /// the ad reports it has closed.
    /// </summary>
    private void CallBackForAD(Advertising.AdvertStateInfo resultAd) {
	    m_AdType = resultAd.AdvertType;
	    if (resultAd.StateAdvert == Advertising.StateAdvert.Closed)
		    StopDeferredEnableAD();
    }

    /// <summary>
    /// Only a Focus event with method 1 is acted on; every other case returns without changes.
    /// </summary>
    void ApplicationChangeFocus(FocusState focusStatus, int method) {
	    switch (focusStatus) {
		    //#Resume:
		    case FocusState.Focus:
			    if (method != 1) return;
			    Advertising.AdType adType = m_AdType;
			    m_AdType = Advertising.AdType.NONE;
			    // The type is cleared before queuing, so a second focus event with no new ad state
			    // passes NONE.
			    StartDeferredEnabled_AD(adType, AdCernel.AAAAAAAAAAAAAAAbcl);
			    break;
	    }
    }
    private void StopDeferredEnableAD() {
	    if (m_CoroutineDeferredClosedAD != null) {
		    StopCoroutine(m_CoroutineDeferredClosedAD);
		    m_CoroutineDeferredClosedAD = null;
	    }
    }
    private void StartDeferredEnabled_AD(Advertising.AdType TYPE, Action<Advertising.AdType> act) {
	    StopDeferredEnableAD();
	    m_CoroutineDeferredClosedAD = StartCoroutine(iStartDeferredEnabled_AD(TYPE, act));
    }
    /// <summary>
    /// Waits two end-of-frame yields before invoking the action, reusing the shared
    /// WaitForEndOfFrame.
    /// </summary>
    IEnumerator iStartDeferredEnabled_AD(Advertising.AdType type, Action<Advertising.AdType> act) {
	    yield return yi;
	    yield return yi;
	    if (act != null) act(type);
    }
    #endregion

    #region Start

    /// <summary>
    /// log is the Forced flag: it skips the isCanShow cooldown but not the block events or the
    /// kernel check. If the kernel call returns false, the callback is not called here and stays
    /// stored in m_CallBack.
    /// </summary>
    private bool Start_Interstitial(bool log = false, Action<bool> callBack = null) {
	    bool Can = CanShowing_Interstitial(log);
	    if (Can) {
		    m_CallBack = callBack;
		    Can = AdCernel.AAAAAAAAAAAAAAAAbek(Advertising.AdType.INTERSTITIAL, result_Of_Advertising);
	    }
	    else if (callBack != null) {
		    callBack(false);
	    }
	    
	    return Can;
    }
    private bool Start_Rewarded(bool log = false, Action<bool> callBack = null) {
	    bool Can = CanShowing_Rewarded(log);
	    if (Can) {
		    m_CallBack = callBack;
		    Can = AdCernel.AAAAAAAAAAAAAAAAbek(Advertising.AdType.REWARDED_VIDEO, result_Of_Advertising);
	    }
	    else if (callBack != null) {
		    callBack(false);
	    }
	    
	    return Can;
    }

    /// <summary>
    /// A first_method of -1 picks 0 or 1, because the int Random.Range excludes its maximum. 0
    /// tries interstitial first and any other value tries rewarded first. The fallback type is
    /// started even if its own check fails, in which case its Start method reports false to the
    /// callback.
    /// </summary>
    private bool Start_Ad(bool log = false, int first_method = -1, Action<bool> callBack = null) {

		if(first_method == -1)
			first_method = Random.Range(0, 2);
	    
	    bool Can = isCanShow || log;
	    if (Can) {
		    if (first_method == 0)
				Can = CanShowing_Interstitial(log) ? Start_Interstitial(log, callBack) : Start_Rewarded(log, callBack);
		    else
				Can = CanShowing_Rewarded(log) ? Start_Rewarded(log, callBack) : Start_Interstitial(log, callBack);
	    }
	    else if (callBack != null) {
		    callBack(false);
	    }
	    
	    return Can;
	}
    #endregion

    #region CanShowing

    /// <summary>
    /// All three conditions must hold, and the block event is only invoked when it has handlers.
    /// </summary>
    private bool CanShowing_Rewarded(bool log) 
	    => (isCanShow || log)
	        && (AddBlockShowReward == null || AddBlockShowReward())
	        && AdCernel.AAAAAAAAAAAAAAAAAbdf(Advertising.AdType.REWARDED_VIDEO);
    
    private bool CanShowing_Interstitial(bool log) 
	    => (isCanShow || log)
	       && (AddBlockShowInterstitial == null || AddBlockShowInterstitial())
	       && AdCernel.AAAAAAAAAAAAAAAAAbdf(Advertising.AdType.INTERSTITIAL);

    
    /// <summary>
    /// Either type passing is enough, so the order only changes which checks run, not the result.
    /// </summary>
    private bool CanShowing_Ad(bool log, int first_method) {
	    
	    if(first_method == -1)
			first_method = Random.Range(0, 2);
	    
	    bool Can = isCanShow || log;
	    if (Can) {
		    if (first_method == 0)
			    Can = CanShowing_Interstitial(log) || CanShowing_Rewarded(log);
		    else
			    Can = CanShowing_Rewarded(log) || CanShowing_Interstitial(log);
	    }

	    return Can;
    }
    #endregion

    /// <summary>
    /// Finish and Skip both start the cooldown and re-roll the auto-show timer; other results leave
    /// the timers as they are. The callback gets true only for Finish, and it is cleared before
    /// being invoked, so a show started inside it keeps its own callback.
    /// </summary>
    void result_Of_Advertising(Advertising.AdStateResult result)
    {
        if (result == Advertising.AdStateResult.Finish || result == Advertising.AdStateResult.Skip)
        {
	        isCanShow = false;
	        timerForRandomAD = Random.Range(MinTimeRewardVideo, MaxTimeRewardVideo + 1);
	        // With 25 and 30 this gives a cooldown from 25 to 31.
	        timer = Random.Range(MinTimeBetweenAd, MaxTimeBetweenAd + 1);
        }

        Action<bool> act = m_CallBack;
        m_CallBack = null;
        if (act != null) act(result == Advertising.AdStateResult.Finish);
    }

    private void Update() {
	    AdCernel.AAAAAAAAAAAAAAih();
	    if (stop) return; //#Pause
	    float time = TimeManager.TimeDeltaTime;
	    // isCanShow becomes true on the first frame where timer is already at or below zero.
	    if (!isCanShow) {
		    if (timer <= 0)
			    isCanShow = true;
		    else
			    timer -= time;
	    }
        
	    // The automatic try uses rewarded first. If it cannot start, the timer is set to 5 and
	    // counts down again; if it starts, the timer stays at or below zero until a Finish or Skip
	    // result re-rolls it.
	    if (timerForRandomAD <= 0) {
		    if(!Start_Ad(false, 1))
		    	timerForRandomAD = 5;
	    }
	    else timerForRandomAD -= time;
    }
}
