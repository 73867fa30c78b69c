/*
 * Runs a fixed chain of missions whose completion is saved as PlayerPrefs keys. Start and each
 * finished wait call _NextChangeMission, which begins the first mission without a saved key.
 * Mission 1 spawns its prefab at once; missions 2 to 4 queue a phone call whose third action
 * spawns the prefab. COMPLETE_MISSION saves the key, grants rewards and raises CompleteMission.
 * FinisheMission then pauses ads for 3 seconds, may show one, and moves on to the next mission.
 * HaveMission is shared state set here and by external mission-state events; it blocks starting a
 * new mission while one is running.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OSM;

public partial class MiniKostilMissionController : MonoBehaviour
{
    #region Params

    /// <summary>
    /// Static switch that _NextChangeMission checks, so nothing starts automatically while it is
    /// set.
    /// </summary>
    public static bool BlockStartMission;

    public ControllerMissionUI MissionUI;
    public static MiniKostilMissionController I;
    /// <summary>
    /// Set on completion and at each prefab spawn, then cleared by WaitTimeToStartNextMission after
    /// 30 seconds; while it is true, CanAd allows ads even during a mission.
    /// </summary>
    bool waitTimeAfterBeginMission = false;

    /// <summary>
    /// Resource paths of the mission prefabs. Index i holds mission i+1, and the array length is
    /// the mission count used by the completion checks.
    /// </summary>
    [SerializeField] string[] MissionPath;
    [SerializeField] bool SkipMissions;
    /// <summary>
    /// Number passed to FailMission; both PlayMission and _PlayMission store a one-based value
    /// here.
    /// </summary>
    int currentMission;
    /// <summary>
    /// One-based mission ids that Start marks complete when SkipMissions is set.
    /// </summary>
    [SerializeField] int[] skipMiss;
    bool fullMissionComplete;
    [SerializeField] AudioClip m_AudioClip;
    public bool HaveMission;
    /// <summary>
    /// Caller name passed to every phone dialog; it is set only through SetZed.
    /// </summary>
    static string Zed;

    AbstractMissionAnalytic analytic;

    [SerializeField] bool m_MissionLog = true;

    #endregion

    #region Events

    public event System.Action<int> CompleteMission;
    public event System.Action<int> StartMission;
    public event System.Action<int> FailMission;

    public event System.Action ClickAnswer;
    public event System.Action ClickReject;

    public void InvokeClickReject()
    {
        if (ClickReject != null)
            ClickReject();
    }

    #endregion

    #region OtherMetods

    Caller m_LastCaller;
    Coroutine m_CorAfterMis;
    Coroutine cor_wait_endMission = null;

    /// <summary>
    /// These yield instructions are created once and reused by WaitTimeToStartNextMission and
    /// WaitTime.
    /// </summary>
    YieldInstruction yiAfterMis = new WaitForSeconds(30);
    YieldInstruction wait_endMission = new WaitForSeconds(3);

    #endregion

    #region GetState

    public bool WaitTimeAfterBeginMission
    {
        get
        {
            return waitTimeAfterBeginMission;
        }
        set
        {
            waitTimeAfterBeginMission = value;
        }
    }

    public bool CanAd
    {
        get
        {
            return !HaveMission || WaitTimeAfterBeginMission;
        }
    }

    public bool IsFullMissionsComplete
    {
        get
        {
            return fullMissionComplete;
        }
    }

    #endregion

    #region RewardMethod

    public static void DefaultAddAllWeapon()
    {
        WeaponShopEnabler.I.Show(WeaponsSubTypes.SHOTGUN);
        WeaponShopEnabler.I.Show(WeaponsSubTypes.RIFLE);
        WeaponShopEnabler.I.Show(WeaponsSubTypes.SNIPER);
    }

    /// <summary>
    /// Adds money, adds ammo only when w is positive, and passes both amounts to the completion UI.
    /// </summary>
    void SetResources(int m, int w)
    {
        PlayerController.I.ControlCurrency.Money += m;

        if (w > 0)
            PlayerController.I.ControlWeapon.AddCurrentAmmo(w);

        MissionUI.Completed.Set(m, w);
    }

    /// <summary>
    /// Waits 5 seconds, then shows the splash and starts watching the bonus panel. OnActive is
    /// removed before it is added, so repeated runs leave one handler.
    /// </summary>
    IEnumerator WaitPlusButtonFlameSplash()
    {
        yield return new WaitForSeconds(5f);
        PrilaVan.SplashTutorial.I.ShowTutorial(PrilaVan.SplashTutorialType.PlusButton);
        UserAnalytics.SendEvent("<Mission Jimmy> Включился сплеш на экран пополнения ресурсов");
        BonusesController.Instance.UIPanel.OnActive -= OnActiveBonusViewResources;
        BonusesController.Instance.UIPanel.OnActive += OnActiveBonusViewResources;
    }

    /// <summary>
    /// When the panel opens, this arms a handler for bonus use. When the panel closes, it also
    /// drops its own panel handler, which ends the tracking.
    /// </summary>
    void OnActiveBonusViewResources(int arg1, bool isShow)
    {
        BonusesController.WasUseBonus -= UseOptoinAfterBonusViewResources;

        if (isShow)
            BonusesController.WasUseBonus += UseOptoinAfterBonusViewResources;
        else
            BonusesController.Instance.UIPanel.OnActive -= OnActiveBonusViewResources;
    }

    /// <summary>
    /// The handler removes itself first, so the analytics event is sent at most once per panel
    /// opening.
    /// </summary>
    void UseOptoinAfterBonusViewResources()
    {
        BonusesController.WasUseBonus -= UseOptoinAfterBonusViewResources;

        UserAnalytics.SendEvent("<Mission Jimmy> Игрок пополнил ресурсы");
    }

    /// <summary>
    /// id is the one-based mission number. The shotgun shop is shown for every id, and later
    /// rewards add to it; for example, id 3 gives 8000 money and the sniper shop. FullRestore, used
    /// for skipped missions at Start, suppresses only the splash for mission 1. Ids above 4 give
    /// only the shotgun.
    /// </summary>
    void GetReward(int id, bool FullRestore = false)
    {
        WeaponShopEnabler.I.Show(WeaponsSubTypes.SHOTGUN);
        
        if (id == 1)
        {
            if (!FullRestore)
            {
                StartCoroutine(WaitPlusButtonFlameSplash());
            }
            PlayerController.I.ControlWeapon.AddWeaponData(WeaponsKinds.G_17);
            House.ControllerHouse.I.Weapons.AddItem(WeaponsKinds.G_17, 0);
            WeaponShopEnabler.I.Show(WeaponsSubTypes.RIFLE);

            SetResources(1000, 0);
        }
        else if (id == 2)
        {
            SetResources(7000, 0);
        }
        else if (3 == id)
        {
            SetResources(8000, 0);
            WeaponShopEnabler.I.Show(WeaponsSubTypes.SNIPER);
        }
        else if (4 == id)
        {
            SetResources(10000, 0);

            if (ControllerInteractiveObjects.I)
                ControllerInteractiveObjects.I.AAAAAAAAAAAAAAxk();
        }
        else if (id == 5)
        {

        }
    }

    /// <summary>
    /// Public entry for finishing mission id. It saves and rewards the mission, raises
    /// CompleteMission, then uses priorAd -1. After 3 seconds this shows an ad unless the id is 1,
    /// and then starts the next mission.
    /// </summary>
    public void COMPLETE_MISSION(int id)
    {
        CompleteMission_MK(id);

        if (CompleteMission != null)
            CompleteMission(id);

        FinisheMission(id, -1);
    }

    [ContextMenu("TestCops")]
    void TestCops()
    {
        ControllerMiscPolice.I.MaxStar = 5;
        ControllerMiscPolice.I.MinStar = 0;
        ControllerMiscPolice.I.Stars = 0;
    }

    /// <summary>
    /// The completion key must be written before WaitTime later calls _NextChangeMission, or the
    /// same mission would begin again. fullMissionComplete becomes true only when id equals the
    /// mission count, for example id 4 with 4 paths.
    /// </summary>
    void CompleteMission_MK(int id, bool FullRestore = false)
    {
        waitTimeAfterBeginMission = true;
        AudioController.PlayAtPosition(m_AudioClip, Vector3.zero);

        ControllerMiscPolice.I.MaxStar = 5;
        ControllerMiscPolice.I.MinStar = 0;
        ControllerMiscPolice.I.Stars = 0;

        DefaultSection();

        HaveMission = false;
        // MissionComplete checks only whether this key exists; the stored value is never read.
        PlayerPrefs.SetString("COMPLETE_MISSION" + id, "1");

        GetReward(id, FullRestore);

        fullMissionComplete = (id == MissionPath.Length);
    }

    public static void SetZed(string name)
    {
        Zed = name;
    }

    #endregion

    void Awake()
    {
        I = this;
        MissionsDialogs.Load();
    }

    void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so these handlers follow the
        // component's enabled state.
        GlobalEventInGame.PlayerRespawn += MissionUI.FailMission;
        OSMMissionControl.MissionChangeState += MissionChangeState;
        PlayerVehicleControlEvents(true);
    }

    void OnDisable()
    {
        GlobalEventInGame.PlayerRespawn -= MissionUI.FailMission;
        OSMMissionControl.MissionChangeState -= MissionChangeState;

        // Clears the ad pause that WaitTime sets, in case the component is disabled during its
        // 3-second wait.
        if (AdGenerator.I != null)
        {
            AdGenerator.I.Stop = false;
        }

        PlayerVehicleControlEvents(false);
    }

    /// <summary>
    /// Handlers are always removed first, so repeated calls with true never add them twice and
    /// false only removes them. Nothing happens when no player exists.
    /// </summary>
    void PlayerVehicleControlEvents(bool add)
    {
        if (PlayerController.I == null)
            return;

        PlayerController.I.VehicleControl.InVeh -= PlayerInVehicle;
        PlayerController.I.VehicleControl.OutVeh -= PlayerOutVehicle;

        if (add)
        {
            PlayerController.I.VehicleControl.InVeh += PlayerInVehicle;
            PlayerController.I.VehicleControl.OutVeh += PlayerOutVehicle;
        }
    }

    bool CurrentPlayerVehicle(CarsKinds kind)
    {
        return PlayerController.I.VehicleControl.IsCarKind(kind);
    }

    bool IsVehicleEquals(VehicleInfo vehicle, CarsKinds kind)
    {
        return VehicleHelper.IsCar(vehicle, kind);
    }

    /// <summary>
    /// Leaving the tank retries the next pending mission, because ShowMessage drops the phone call
    /// while the player is in the tank.
    /// </summary>
    void PlayerOutVehicle(VehicleInfo ve)
    {
        if (IsVehicleEquals(ve, CarsKinds.Tank))
        {
            _NextChangeMission();
        }
    }

    void PlayerInVehicle(VehicleInfo vehicle)
    {
        if (IsVehicleEquals(vehicle, CarsKinds.Tank))
        {
            MobilePhoneControl.I.State = MobilePhoneControl.MobileState.Empty;
        }
    }

    /// <summary>
    /// With SkipMissions, waits one frame, then marks each listed id complete with FullRestore
    /// true, which grants rewards without the splash. After that it subscribes to mission changes
    /// and begins the first unfinished mission.
    /// </summary>
    IEnumerator Start()
    {
        if (SkipMissions)
        {
            yield return null;
            for (int i = 0; i < skipMiss.Length; i++)
            {
                CompleteMission_MK(skipMiss[i], true);
            }
        }

        PrilaVan.WholeMissionControllerSpawner.MissionChange += OnChangeMission;

        _NextChangeMission();

        yield break;
    }

    void OnDestroy()
    {
        PrilaVan.WholeMissionControllerSpawner.MissionChange -= OnChangeMission;
    }

    /// <summary>
    /// Copies external mission state into HaveMission: true on Start, false on Cancel, Fail or
    /// Complete. Any other state leaves it unchanged.
    /// </summary>
    void MissionChangeState(OSMMissionInfo info)
    {
        switch (info.State)
        {
            case OSM.OSMMissionState.Start:

                HaveMission = true;

                break;
            case OSM.OSMMissionState.Cancel:

                HaveMission = false;

                break;
            case OSM.OSMMissionState.Fail:

                HaveMission = false;

                break;
            case OSM.OSMMissionState.Complete:

                HaveMission = false;

                break;
        }
    }

    void BeginMKCaller(int msgId, int missionId)
    {
        MissionsDialogs.ShowDialog(msgId, missionId, null, true);
    }

    /// <summary>
    /// The previous analytic is deactivated before the new one is activated, so only one stays
    /// active. Passing null only deactivates the old one.
    /// </summary>
    void InitAnalytic(AbstractMissionAnalytic analytic)
    {
        if (this.analytic != null)
        {
            this.analytic.Active(false);
        }

        this.analytic = analytic;

        if (this.analytic != null)
        {
            this.analytic.Active(true);
            this.analytic.SetLog(m_MissionLog);
        }
    }

    /// <summary>
    /// The call is dropped while the player drives the tank and when no phone exists. The created
    /// caller is kept in m_LastCaller, which _NextMission clears.
    /// </summary>
    void ShowMessage(float time, string zedName, int type, int from, System.Action act1,
        System.Action act2, System.Action act3)
    {
        if (CurrentPlayerVehicle(CarsKinds.Tank))
            return;

        if (MobilePhoneControl.I)
        {
            m_LastCaller = new MissionDialogCaller(zedName, type, from, act1, act2, act3);
            MobilePhoneControl.I.AddCaller(m_LastCaller, time);
        }
    }

    /// <summary>
    /// id is one-based. Mission 1 spawns prefab 0 at once behind the black screen; missions 2 to 4
    /// spawn prefab id-1 only when the call's third action runs. Mission 2 uses the 15-second delay
    /// only while the first-show flag is still false, and sets the flag after starting the tank
    /// offer schedule.
    /// </summary>
    void BeginMission(int id)
    {
        if (id == 1)
        {
            InitAnalytic(new M1_Analytic_New2());
            BlackScreen.Instance.Show(-1f, null, false);
            _NextMission(0);
        }
        else if (id == 2)
        {
            InitAnalytic(new M2_Analytic());
            ShowMessage(IsFirstShowOfferGetTank ? -1f : 15f, Zed, 1, 0, ClickAnswer, null, () => _NextMission(1));
            OfferDateTankCall();
            IsFirstShowOfferGetTank = true;
        }
        else if (id == 3)
        {
            InitAnalytic(new M3_Analytic());
            ShowMessage(-1f, Zed, 2, 0, ClickAnswer, null, () => _NextMission(2));
        }
        else if (id == 4)
        {
            InitAnalytic(new M5_Analytic());
            ShowMessage(-1f, Zed, 2, 16, ClickAnswer, null, () => _NextMission(3));
        }
    }

    IEnumerator WaitTimeToStartNextMission()
    {
        yield return yiAfterMis;
        waitTimeAfterBeginMission = false;
    }

    /// <summary>
    /// A false value from the spawner is treated as a failed mission.
    /// </summary>
    void OnChangeMission(bool happenMission)
    {
        if (!happenMission)
        {
            FailCompleteMission();
        }
    }

    /// <summary>
    /// id is a zero-based MissionPath index, while StartMission receives id+1. Nothing is spawned
    /// while the player is dead. Otherwise the 30-second ad window restarts and HaveMission is set
    /// before the prefab is created.
    /// </summary>
    void _NextMission(int id)
    {
        m_LastCaller = null;
        if (!Player.Info.LifeControl.Lived)
            return;

        CancelCoroutine();
        m_CorAfterMis = StartCoroutine(WaitTimeToStartNextMission());
        MissionUI.FailMission();
        HaveMission = true;
        GameObject a = GameObject.Instantiate(Resources.Load(MissionPath[id])) as GameObject;

        if (StartMission != null)
            StartMission(id + 1);
    }

    /// <summary>
    /// Calls FinisheMission with id -1 and priorAd 0, so WaitTime shows an ad and then retries. The
    /// retry picks the same mission, because no completion key was written.
    /// </summary>
    void FailCompleteMission()
    {
        HaveMission = false;
        WreckedVehiclesController.I.HideAllWrecks();
        DefaultSection();

        if (FailMission != null)
            FailMission(currentMission);

        FinisheMission(-1, 0);
    }

    void CancelCoroutine()
    {
        if (cor_wait_endMission != null)
        {
            StopCoroutine(cor_wait_endMission);
            cor_wait_endMission = null;
        }

        if (m_CorAfterMis != null)
        {
            StopCoroutine(m_CorAfterMis);
            m_CorAfterMis = null;
        }
    }

    /// <summary>
    /// Any pending wait is replaced, so two quick finishes lead to one delayed follow-up.
    /// </summary>
    void FinisheMission(int id, int priorAd)
    {
        if (cor_wait_endMission != null)
        {
            StopCoroutine(cor_wait_endMission);
            cor_wait_endMission = null;
        }

        cor_wait_endMission = StartCoroutine(WaitTime(id, priorAd));
    }

    /// <summary>
    /// Ads stay stopped during the 3-second wait, the optional ad is requested, and only then is
    /// Stop released.
    /// </summary>
    IEnumerator WaitTime(int id, int priorAd)
    {
        AdGenerator.I.Stop = true;

        yield return wait_endMission;

        _WaitTime(id, priorAd);
        AdGenerator.I.Stop = false;

        _NextChangeMission();
    }

    /// <summary>
    /// An ad is skipped only after mission 1; the -1 id used for failures also shows one.
    /// </summary>
    void _WaitTime(int id, int priorAd)
    {
        if (id != 1)
            AdGenerator.ShowAnyAd(true, priorAd, null);
    }

    bool MissionComplete(int id)
    {
        return PlayerPrefs.HasKey("COMPLETE_MISSION" + id);
    }

    /// <summary>
    /// id is zero-based and is rejected while a mission runs or when out of range. PlayMission(2)
    /// sets currentMission to 3 and spawns MissionPath[2] directly, without a phone call.
    /// </summary>
    public void PlayMission(int id)
    {
        if (HaveMission || id < 0 || id >= MissionPath.Length || MissionPath.Length == 0)
            return;

        HaveMission = false;
        currentMission = id + 1;
        _NextMission(id);
    }

    /// <summary>
    /// Unlike PlayMission, this takes a one-based id and goes through BeginMission.
    /// </summary>
    void _PlayMission(int id)
    {
        HaveMission = false;

        currentMission = id;

        BeginMission(id);
    }

    /// <summary>
    /// Scans one-based ids from 1 to the mission count and begins the first without a key; with
    /// missions 1 and 2 saved, mission 3 begins. The tank offer schedule starts only once mission 1
    /// is saved.
    /// </summary>
    void _NextChangeMission()
    {
        if (BlockStartMission || HaveMission)
            return;

        if (MissionComplete(1))
            OfferDateTankCall();

        for (int a = 0; a < MissionPath.Length; a++)
        {
            if (!MissionComplete(a + 1))
            {
                _PlayMission(a + 1);
                return;
            }
        }

        //значит миссии закончились - последний элемент массива выполнен
        m_LastCaller = null;
        fullMissionComplete = true;

        ControllerInteractiveObjects.I.AAAAAAAAAAAAAAxk();

        // Removing the vehicle handlers stops tank exits from calling this method again after the
        // chain is finished.
        PlayerVehicleControlEvents(false);

        DefaultSection();
    }

    /// <summary>
    /// Restores normal pedestrian and traffic spawning, a police star range of 0 to 5, and police
    /// spawning. It runs on completion, on failure and after the last mission.
    /// </summary>
    void DefaultSection()
    {
        WalkerMetaController.I.IsSpawningOnDistance = true;
        WalkerMetaController.I.IsDespawningOnDistance = true;
        TSTrafficSpawner.I.IsDespawningOnDistance = true;
        TSTrafficSpawner.I.IsSpawningOnDistance = true;

        ControllerMiscPolice.I.MinStar = 0;
        ControllerMiscPolice.I.MaxStar = 5;

        PrilaVan.FMPoliceController.SetSpawnStopAll(false);
        PrilaVan.FMPoliceTraffic.StopPoliceEvent(false);
    }

   
}
