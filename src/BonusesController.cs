/*
 * Builds the bonus containers at start and hands them to UIBonusesPanel; each container's action
 * lambda applies a gameplay effect and raises WasUseBonus. Every effect method calls
 * BonusLogicTimer, which keeps at most one coroutine ticking all containers once per real second.
 * That coroutine ends itself when no container reports still ticking. The plus button opens the
 * panel and rechecks ad availability. Other code reaches this through the static Instance set in
 * Awake, queries or invokes bonuses by GiftType, or listens to WasUseBonus and UseCopBonus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BonusesController : MonoBehaviour
{
    public static BonusesController Instance;

    public UIBonusesPanel UIPanel;
    public HintPanel HintForBonuses;
    public UIPointerDownUpElements PlusButton;

    /// <summary>
    /// Handle of the running countdown; null means none is running, which BonusLogicTimer and the
    /// coroutine's own exit rely on.
    /// </summary>
    Coroutine startCountDown = null;
    
    private bool IsShowHint;

    private bool IsActived = false;

    /// <summary>
    /// Keyed by int; lookups below use (int)GiftType, so a bonus is found by type only when its key
    /// equals that type's integer value.
    /// </summary>
    private Dictionary<int, BonusContainer> Bonuses
        = new Dictionary<int, BonusContainer>();

    private Dictionary<GiftType, UniqueBonus> BonusesAdditional
        = new Dictionary<GiftType, UniqueBonus>();

    /// <summary>
    /// Initialized with an empty delegate, so raising it needs no null check.
    /// </summary>
    public static event System.EventHandler<BonusPickup.BonusPickArgs> UseCopBonus = delegate { };
    /// <summary>
    /// One args object is reused for every pursuit clear; see BonusClearWanted.
    /// </summary>
    private BonusPickup.BonusPickArgs BPargs = new BonusPickup.BonusPickArgs();
    
    private YieldInstruction WaitEndFrames = new WaitForEndOfFrame();

    public void BlockBonusPanelByGiftType(GiftType gift, bool state = true)
    {
        if (UIPanel)
        {
            UIPanel.BlockBonusPanelByGiftType(gift, state);
        }
    }

    public void Active(bool state) {

        IsActived = state;
    }
    
    void Awake() {

        Instance = this;

        if (PlusButton != null)
        {
            PlusButton.Callback += PlusButton_Callback;
        }
    }
    
	void Start () {
        // InitializeBonuses must run before PushBonusesOnPanel, which does nothing while the
        // dictionary is empty.
        IsShowHint = StaticData.RUL;
        InitializeBonuses();
        PushBonusesOnPanel();
    }

    void OnDisable() {

        if (startCountDown != null) {

            // Clearing the handle matters: a stale non-null value would stop BonusLogicTimer from
            // ever starting a new countdown.
            StopCoroutine(startCountDown);
            startCountDown = null;
        }
    }

    public static event Action WasUseBonus;
        void CallWasUsedBonus() {

        if (WasUseBonus != null) {

            WasUseBonus();
        }
    } 

    void BonusArmorAction() {

        // Above 50 armor the player gets one armor kit; at 50 or below, armor is filled instead.
        // E.g. 80 adds a kit, 30 refills.
        bool playerHasFullArmor = Player.Info.LifeControl.ARMOR > 50;

        AddArmorFromBonus(playerHasFullArmor);

        BonusLogicTimer();

        if (playerHasFullArmor) {

            UserAnalytics.SendEvent("BONUS_EVENTS:{ +1 ARMOR KIT }");
        }
        else {

            UserAnalytics.SendEvent("BONUS_EVENTS:{ ARMOR<50: FULL ARMOR }");
        }
    }

    void BonusActionHealth()
    {

        bool playerHasFullHp = Player.Info.LifeControl.HP > 50;

        AddHealthFromBonus(playerHasFullHp);

        BonusLogicTimer();

        if (playerHasFullHp)
        {
            UserAnalytics.SendEvent("BONUS_EVENTS:{ +1 MEDICAL KIT }");
        }
        else
        {
            UserAnalytics.SendEvent("BONUS_EVENTS:{ HP<50: FULL HEAL }");
        }
    }
    
    //-------- Method to initialize all bonuses -------

        void InitializeBonuses()
        {
            // Each key is added once; Dictionary.Add throws on a repeated key, so running this
            // twice on the same instance would fail.
            BonusContainer container = new BonusContainer(StaticData.RUL ? "АПТЕЧКА" : "FIRST AID",
               GiftType.HEALTH, BonusType.InMoment, 1, 1, () =>
                   {
                       BonusActionHealth();
                       CallWasUsedBonus();
                   }, 0);
            Bonuses.Add(0, container);

            container = new BonusContainer(StaticData.RUL ? "БРОНЯ" : "ARMOR",
                GiftType.ARMOR, BonusType.InMoment, 1, 1, () =>
                {
                    BonusArmorAction();
                    CallWasUsedBonus();
                }, 0);
            Bonuses.Add(1, container);

            container = new BonusContainer(StaticData.RUL ? "РОЗЫСК" : "PURSUIT",
                GiftType.COP_STARS, BonusType.InMoment, 1, -5, () =>
                {
                    BonusClearWanted();
                    CallWasUsedBonus();
                }, 0);
            Bonuses.Add(3, container);

            container = new BonusContainer(StaticData.RUL ? "ПАТРОНЫ" : "AMMO",
                GiftType.AMMO, BonusType.InMoment, 1, 0, () =>
                {
                    BonusAmmo();
                    CallWasUsedBonus();
                }, 0);
            Bonuses.Add(2, container);

            container = new BonusContainer(StaticData.RUL ? "ДЕНЬГИ" : "MONEY",
                GiftType.MONEY, BonusType.InMoment, 1, 5000, () =>
                {
                    BonusAddMoney();
                    CallWasUsedBonus();
                }, 0);
            Bonuses.Add(7, container);

            container = new BonusContainer(StaticData.RUL ? "<size=20>ВЫЗВАТЬ</size>\nТАНК" : "<size=20>SUMMON</size>\nTANK",
                GiftType.TANK, BonusType.InMoment, 2, 0, () =>
                {
                    BonusEntryTank();
                    CallWasUsedBonus();
                }, 0);
            // Only the tank container is given an explicit time, of 15.
            container.SetTime(15);
            Bonuses.Add(8, container);
        }

        void PlusButton_Callback(int arg1, bool arg2)
        {
            // A true second argument is ignored; only false opens the panel.
            if (arg2) return;

            UserAnalytics.SendEvent("USER_ACTION_EVENTS:{ Click BonusPanel } ");

            UIPanel.Active(true);
            UIPanel.CheckBonuses(Bonuses);
        }

        bool UniqueCallback() {

            return true;
        }
    //--------------------------


    //--------------- Method to drive all bonuses

        private void BonusLogicTimer() { 
        
            // Guarding on the handle keeps a single coroutine ticking all containers, however many
            // bonuses fire.
            if (startCountDown == null)
            { 
                startCountDown = StartCoroutine(StartCoundown());
            }
        }

    //------------ Methods to activate, subscribe for event and disactive bonuses ------------
        public void AddHealthFromBonus(bool first = false)
        {
            // The flag chooses between adding one pack through PackagesControl and refilling
            // directly; the bonus actions pass whether the stat is above 50.
            if (first)
            {
                PackagesControl.I.OneAdd(TypePackage.FirstAid, 1);
            }
            else
            {
                Player.Info.LifeControl.SetFullHealth();
            }
        }

        public void AddArmorFromBonus(bool first = false)
        {
            if (first)
            {
                PackagesControl.I.OneAdd(TypePackage.Armor, 1);
            }
            else
            {
                Player.Info.LifeControl.SetFullArmor();
            }
        }
        public void BonusClearWanted()
        {
            // Subscribers report that they handled the event by setting Callback to true. It is
            // cleared before raising so an earlier value cannot leak in, and cleared again
            // afterwards.
            BPargs.Callback = false;
            UseCopBonus(this, BPargs);
            if (BPargs.Callback)
            {
                UserAnalytics.SendEvent("BONUS_EVENTS:{ - Police Stars }");
            }
            BPargs.Callback = false;

            BonusLogicTimer();
        }
        
        public void BonusAmmo()
        {
            PlayerController.I.ControlWeapon.AddCurrentAmmoMagazines(1);
            UserAnalytics.SendEvent("BONUS_EVENTS:{ + ammo all weapons }");
            BonusLogicTimer();
        }

        public void BonusAddMoney()
        {
            PlayerController.I.ControlCurrency.Money += 5000;
            UserAnalytics.SendEvent("BONUS_EVENTS:{ + MONEY }");
            BonusLogicTimer();
        }

        public void BonusEntryTank()
        {
            // The tank offer is stopped before the tank spawns.
            MiniKostilMissionController.AddTankOffeerByAfterWinFirstBattle();
            int id = 19;
            // Ten units ahead of the player and two up, with the player's rotation.
            Vector3 pos = Player.Info.TF.position + Player.Info.TF.forward * 10 + Vector3.up * 2;
            VehiclesMiscStaticData.CreateGameVehicleByIDAtPosition(0, id, pos, Player.Info.TF.rotation);

            BonusLogicTimer();

            UserAnalytics.SendEvent("BONUS_EVENTS:{ Получен танк }");
        }

        public void BonusUniqueCar()
        {
            // At most one unique car is tracked; while one is recorded, no further car is
            // requested.
            if (!BonusesAdditional.ContainsKey(GiftType.UNIQUE_CAR))
            {
                Vector3 pos = Player.Info.TF.position + Player.Info.TF.forward * 10 + Vector3.up * 2;
                GameObject car = CarShopController.Instance.TryReturnCar(CarsKinds.Dominator, pos, Player.Info.TF.rotation);

                if (car != null)
                {
                    BonusesAdditional.Add(GiftType.UNIQUE_CAR, new UniqueBonus(car));
                }
            }

            BonusLogicTimer();
            UniqueCallback();
        }
    //------------------------------------

    //---------- Method to subscribe HiddenBonus ----------

        private void DeactUniqueCar(BonusType t) {

            UniqueBonus unvs;

            if (BonusesAdditional.TryGetValue(GiftType.UNIQUE_CAR, out unvs)) {

                // The player is made to exit first if driving it, so they are not carried along
                // when it is lifted.
                if (Player.CurrentObjectPlayerControl == unvs.BonusObject.transform) {

                    PlayerController.I.VehicleControl.ForceExitVehicle();
                }

                // Made kinematic and moved 100 units up before the delayed destroy, so it leaves
                // play at once but lives three more seconds.
                unvs.BonusObject.GetComponent<Rigidbody>().isKinematic = true;
                unvs.BonusObject.transform.position += Vector3.up * 100;
                GameObject.Destroy(unvs.BonusObject, 3f);

                BonusesAdditional.Remove(GiftType.UNIQUE_CAR);
            }
        }

        public void DeactivateHpAndArmorBonus()
        {
            BonusLogicTimer();
            UniqueCallback();
        }

        public void DeactivatePoliceBonus()
        {
            BonusLogicTimer();
            UniqueCallback();
        }
    //---------------------------------
    
    //------------ Method to mark UI bonuses -----------
        public void PushBonusesOnPanel()
        {
            if (UIPanel && Bonuses.Count > 0)
            {
                UIPanel.SetAllBonuses(Bonuses);
            }
        }

        public void BlockBonusByGiftType(GiftType type)
        {
            BonusContainer container;
            // Types with no container are ignored.
            if (Bonuses.TryGetValue((int)type, out container)) {

                container.InvokeBonus();
            }
        }

        public bool GetBonusActiverStateByType(GiftType type) {

            BonusContainer container;

            // False when no container has this type's key.
            return Bonuses.TryGetValue((int)type, out container) &&  container.IsActive();
        }
    //---------------------------------------------------

    //------------- coror to drive all bonuses ----------

    IEnumerator StartCoundown() {
        // The first tick comes one real second after start; realtimeSinceStartup ignores time
        // scale, so pausing the game does not halt it.
        float pauseEndTime = Time.realtimeSinceStartup + 1f;
        int activeBonuses = 0;

        while (true)
        {
            // Checked at every frame end, but containers tick only once a full second has passed.
            yield return WaitEndFrames;

            if (pauseEndTime <= Time.realtimeSinceStartup)
            {
                activeBonuses = 0;
                foreach (BonusContainer container in Bonuses.Values)
                {
                    if (container.Tick())
                    {
                        activeBonuses++;
                    }
                }

                pauseEndTime = Time.realtimeSinceStartup + 1.0f;

                // Stops once no container's Tick returned true; because the handle is cleared
                // below, a later BonusLogicTimer call starts a fresh countdown.
                if (activeBonuses == 0)
                    break;
            }
        }

        startCountDown = null;
    }
    //------------------------
}

/// <summary>
/// Holds a spawned bonus object and optionally one listener, which PushBonusAvailableAfterTimeEvent
/// notifies with BonusType.ByTime.
/// </summary>
public class UniqueBonus
{
    public GameObject BonusObject;

    public UniqueBonus(GameObject obj)
    {
        BonusObject = obj;
    }

    public UniqueBonus(GameObject obj, UnityAction<BonusType> callback)
    {
        BonusObject = obj;

        if (callback != null)
        {
            EndBonusEvent = callback;
        }
    }

    public event UnityAction<BonusType> EndBonusEvent;

    public void PushBonusAvailableAfterTimeEvent()
    {
        if (EndBonusEvent != null)
        {
            EndBonusEvent(BonusType.ByTime);
        }
    }
}
