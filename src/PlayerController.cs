/*
 * Binds one CharacterInfo, PlayerTarget, to a set of nested controllers for health, money,
 * weapons, clothing, walking and vehicles, and exposes itself through the static I. Awake claims
 * I, and Start hands PlayerTarget to each controller and subscribes to falls, vehicle entry, the
 * vehicle button and Player.Active. Update feeds joystick motion and camera rotation into movement
 * every frame, then aims the weapon and turns the sniper control. HealthControl, CurrencyControl
 * and ClothControl copy their changes into StaticData.PD, so saved data follows play.
 */
using UnityEngine;
using Weapons;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class PlayerController : MonoBehaviour
{
    [SerializeField]
    bool TestPhysicsOffSync = false;
    [SerializeField]
    SniperRifleControl SniperControl;

    /// <summary>
    /// Set by the first instance to run Awake; later instances remove themselves and leave it
    /// unchanged.
    /// </summary>
    public static PlayerController I;
    public CharacterInfo PlayerTarget;

    public readonly HealthControl ControlHealth = new HealthControl();
    MediatorDeath deathPlayer = new MediatorDeath();
    public readonly CurrencyControl ControlCurrency = new CurrencyControl();
    public readonly PlayerWeaponControl ControlWeapon = new PlayerWeaponControl();
    public readonly ClothControl ControlCloth = new ClothControl();
    public readonly ThirdPersonUserControl MoveControl = new ThirdPersonUserControl();
    public readonly VehicleUserMover VehicleControl = new VehicleUserMover();

    public static bool Can
    {
        get
        {
            // Unity's overloaded == treats a destroyed object as null, so this also turns false
            // once the instance's object is destroyed.
            return I != null && I.gameObject != null;
        }
    }

    void Awake()
    {
        if (I != null)
        {
            // Destroy(this) removes only this component, not its GameObject; returning early also
            // skips the physics setting.
            Destroy(this);
            return;
        }
        I = this;
        if (TestPhysicsOffSync)
        {
            Physics.autoSyncTransforms = false;
        }
    }
    void OnDestroy()
    {
        // Only the registered instance resets global events, so destroying a rejected duplicate
        // leaves them untouched.
        if (I == this)
            GlobalEventInGame.ResetGlobalEvents();        
    }

    // Use this for initialization
    void Start()
    {
        // Start uses PlayerTarget without a null check, so it must be assigned in the inspector
        // before play.
        ControlHealth.SwitchPlayer(PlayerTarget.LifeControl);
        MoveControl.SwitchPlayer(PlayerTarget);        
        // The movement and car components are optional; their events are hooked only when present.
        if (PlayerTarget.MoveControl != null)
        {
            PlayerTarget.MoveControl.WasFall += MultiLive;
        }
        if (PlayerTarget.GetCarControl != null)
        {
            VehicleControl.Init(PlayerTarget);
            PlayerTarget.GetCarControl.InVehicle += hik;
        }
        ControlWeapon.ChangeCharacter(PlayerTarget);
        ControlCloth.SwitchPlayer(PlayerTarget);
        ControlCurrency.IntitParameters();
        TryInitTouches();
        PlayerTarget.LimbSetMultPercentDamage(0.3f);
        // Player.Active(true) sets up touch input again, and Player.Active(false) turns off the
        // character's AI and movement.
        Player.Active += oep;
        UserInterfaceCallback.ClickButtonVeh += clikifBaka;
    }
    void hik(VehicleInfo I)
    {
        checkToOffSniper();
    }
    void MultiLive()
    {
        checkToOffSniper();
    }
    void clikifBaka()
    {
        checkToOffSniper();
    }
    void checkToOffSniper()
    {
        // Reads the static SniperRifleControl.I, not the serialized SniperControl field, and does
        // nothing when no scope exists.
        if (SniperRifleControl.I != null)
            SniperRifleControl.I.State = SniperControlState.Off;
    }
    void oep(bool Opl)
    {
        if (Opl)
        {
            TryInitTouches();
        }
        else
        {
            DisablingPlayer();
        }        
    }
    public void DisablingPlayer()
    {
        PlayerTarget.AI.Active(false);
        MoveControl.Active(false);
    }
    public void TryInitTouches()
    {
        MoveControl.TryInitTouches();
    }
    public void TryInitVehicleTouches()
    {
        MoveControl.TryInitVehicleTouches();
    }
    void OnEnable()
    {
        // OnEnable runs before Start, so on the first enable ControlHealth has no Healther and
        // stays inactive until SwitchPlayer in Start activates it.
        ControlHealth.Active(true);
        deathPlayer.Active(true);
    }
    void OnDisable()
    {
        ControlHealth.Active(false);
        deathPlayer.Active(false);
    }

    void Update()
    {
        MoveControl.AnyDUpdate(MobileJoystick.I.MotionPoint, FreeLookCam.I.camTrans.rotation);
        ControlWeapon.SetAim();
        if (SniperControl != null)
        {
            // The vertical touch-pad motion is negated before it is passed on, together with
            // TimeManager's frame delta.
            SniperControl.Rotate(-TouchPad.I.PublicMotionPoint.y, TimeManager.TimeDeltaTime);
        }
    }

    void TraceShoot()
    {
        Vector3 dir = FreeLookCam.I.camTrans.forward;
        Vector3 pos = FreeLookCam.I.camTrans.position + dir * 10;
    }

    [System.Serializable]
    public class HealthControl
    {
        public int CountDeathInSession;
        public int LastTimeDeath;

        public event System.Action<Healther> SwitchTarget;
        public event System.Action<int, int> ChangeHealth;
        public event System.Action<int, int> ChangeArmor;

        public event System.Action<int> OnTakeDamage;

        public int CurrentHealth
        {
            get
            {
                return Healther.HP;
            }
            set
            {
                Healther.HP = value;
            }
        }
        public int CurrentArmor
        {
            get
            {
                return Healther.ARMOR;
            }
            set
            {
                Healther.ARMOR = value;
            }
        }
        public int MaxHealth
        {
            get
            {
                return Healther.Health;
            }
            set
            {
                Healther.Health = value;
            }
        }
        public int MaxArmor
        {
            get
            {
                return Healther.Armor;
            }
            set
            {
                Healther.Armor = value;
            }
        }

        public Healther Healther;

        bool _activeHealth;        
        bool _inTesting;

        public HealthControl()
        {
            CountDeathInSession = 0;
            LastTimeDeath = -1;
        }

        /// <summary>
        /// Смена цели управляемого игроком и инициализация его свойств ХП
        /// </summary>
        public void SwitchPlayer(Healther _h)
        {
            // A null target is ignored and the current one stays bound.
            if (_h == null)
                return;
            if(Healther != null)
            {
                // Unsubscribes from the old target and clears the flag so that Active(true) below
                // is not skipped as a repeat.
                OnOffEvents(false);
                _activeHealth = false;
            }
            Healther = _h;
            Active(true);
            // Runs after subscription, so handlers are already attached when the values are
            // written.
            InitHealth();
        }
        void InitHealth()
        {
            // Maximums come from PlayerData and HP is refilled to the maximum, while armor is
            // restored from the saved PD.CurrentArmor. So health always starts full on a switch,
            // but armor carries over.
            Healther.Health = PlayerData.MaxPlayerHealth;
            Healther.Armor = PlayerData.MaxPlayerArmor;
            Healther.HP = PlayerData.MaxPlayerHealth;
            Healther.ARMOR = StaticData.PD.CurrentArmor;
        }
        void OnOffEvents(bool tr)
        {
            if (tr)
            {                
                Healther.OnChangeArmor += HealthContrClss_OnChangeArmor;
                Healther.OnChangeHealth += HealthContrClss_OnChangeHealth;
                Healther.OnDeath += HealthContrClss_OnDeath;
                Healther.OnResurrection += HealthContrClss_OnResurrection;
                Healther.TakenDamage += HealthContrClss_TakenDamage;
            }
            else
            {
                Healther.OnChangeArmor -= HealthContrClss_OnChangeArmor;
                Healther.OnChangeHealth -= HealthContrClss_OnChangeHealth;
                Healther.OnDeath -= HealthContrClss_OnDeath;
                Healther.OnResurrection -= HealthContrClss_OnResurrection;
                Healther.TakenDamage -= HealthContrClss_TakenDamage;
            }
        }

        void HealthContrClss_TakenDamage(object sender, DamageArgs e)
        {
            if (OnTakeDamage != null)
            {
                OnTakeDamage(e.InDmg);
            }
        }

        public void Active(bool state)
        {
            // Repeated calls with the same state do nothing, which keeps handlers from being added
            // twice. Without a Healther the flag stays false, so a later Active(true) is not
            // blocked.
            if (state == _activeHealth)
                return;
            if (Healther != null)
            {
                _activeHealth = state;
                OnOffEvents(state);
            }
            else
            {
                _activeHealth = false;
            }
        }

        void HealthContrClss_OnDeath(GameObject obj)
        {
            GlobalEventInGame.PlayerIsDeath();
        }
        void HealthContrClss_OnResurrection()
        {
            GlobalEventInGame.PlayerRespawn();
        }

        void HealthContrClss_OnChangeHealth(int newHealth, int oldHealth)
        {
            // The saved value is written before listeners run, so they see PD already up to date.
            StaticData.PD.CurrentHealth = newHealth;
            if (ChangeHealth != null)
            {
                ChangeHealth(newHealth, oldHealth);
            }
        }
        void HealthContrClss_OnChangeArmor(int newArmor, int oldArmor)
        {
            StaticData.PD.CurrentArmor = newArmor;
            if (ChangeArmor != null)
            {
                ChangeArmor(newArmor, oldArmor);
            }
        }
    }

    [System.Serializable]
    public class MediatorDeath
    {
        bool _active;
        public MediatorDeath()
        {
        }

        /// <summary>
        /// Активатор управления
        /// </summary>
        public void Active(bool state)
        {
            if (_active == state)
                return;
            _active = state;
            EventActive(state);
        }

        void CheckCountDeath()
        {
            
        }
        void EventActive(bool state)
        {
        }
    }

    [System.Serializable]
    public class CurrencyControl
    {
        // Когда изменяется количество денег
        public event System.Action<int> ChangeMoney;
        // Когда изменяется количество драгоценного
        public event System.Action<int> ChangeGems;        

        public int Money
        {
            get
            {
                return _money;
            }
            set
            {
                // The value goes into PD first and the cache is read back from PD, so _money holds
                // whatever PD kept. ChangeMoney fires on every set, even when the amount is
                // unchanged.
                StaticData.PD.Money = value;
                _money = StaticData.PD.Money;
                if (ChangeMoney != null)
                {
                    ChangeMoney(_money);
                }               
            }
        }

        public int Gems
        {
            get
            {
                return _gems;
            }
            set
            {
                StaticData.PD.Gems = value;
                _gems = StaticData.PD.Gems;
                if (ChangeGems != null)
                {
                    ChangeGems(_gems);
                }                
            }
        }

        int _money, _gems;
        CharacterInfo _character;
        
        /// <summary>
        /// Инициализация параметров при входе в игру
        /// </summary>
        public void IntitParameters()
        {
            // Assigns the saved amounts back through the setters, which fills the cache and fires
            // ChangeMoney and ChangeGems once at startup.
            Money = StaticData.PD.Money;
            Gems = StaticData.PD.Gems;
        }

        void SortFour()
        {
        }
    }

    /// <summary>
    /// Класс описывающи система контроля одежды
    /// </summary>
    public class ClothControl
    {
        public ClothControl()
        {

        }

        /// <summary>
        /// Одевает и снимает одежду
        /// </summary>
        /// <param name="we">Если true, то одевает иначе снимает</param>
        public void SettingCloth(ClothKinds cloth, bool we)
        {
            // Every ClothControl method that uses _character needs SwitchPlayer to have bound a
            // character with an inventory first.
            _character.Inventory.Clothes.FamilyHit(cloth, we);
        }
        public void SettingCloth(ClothKinds cloth)
        {
            _character.Inventory.Clothes.AddAndWearCloth(cloth);

        }
        public bool AddClothInClothes(ClothKinds cloth)
        {
            return _character.Inventory.Clothes.StoreCloth(cloth);
            
        }
        public bool CheckCloth(ClothKinds cloth)
        {
            return _character.Inventory.Clothes.HasCloth(cloth);
        }

        void InitSetting()
        {
            // PD.Clothes is read by its keys, which need not be contiguous. A
            // value of 1 means the item is owned.
            foreach (int i in new System.Collections.Generic.List<int>(StaticData.PD.Clothes.Keys))
            {
                int f = StaticData.PD.Clothes[i];
                if (f == 1)
                {
                    _character.Inventory.Clothes.StoreCloth((ClothKinds)i);
                }
            }
            // ClothesOnHero maps a slot to the ID of the worn item, with -1 for an empty slot. For
            // example, an entry of slot 2 with value 7 puts on ClothKinds 7, while slot 2 with
            // value -1 is skipped.
            foreach (int i in new System.Collections.Generic.List<int>(StaticData.PD.ClothesOnHero.Keys))
            {
                int f = StaticData.PD.ClothesOnHero[i];
                if (f > -1)
                {
                    _character.Inventory.Clothes.FamilyHit((ClothKinds)f, true);
                }
            }
        }

        CharacterInfo _character;

        public void SwitchPlayer(CharacterInfo newPlayer)
        {
            // Passing the current character again does nothing, so handlers are not added twice.
            if (newPlayer == _character)
                return;
            if (_character != null)
            {
                _character.Inventory.Clothes.Change -= Clothes_Change;
                _character.Inventory.Clothes.AddCloth -= Clothes_AddCloth;
            }
            _character = newPlayer;
            // Handlers are attached and saved clothing is loaded only when the character, its
            // inventory and its clothes all exist.
            if (_character != null && _character.Inventory != null && _character.Inventory.Clothes != null)
            {
                _character.Inventory.Clothes.Change += Clothes_Change;
                _character.Inventory.Clothes.AddCloth += Clothes_AddCloth;
                InitSetting();
            }
        }

        void Clothes_AddCloth(ClothKinds obj, bool we)
        {
            int s = (int)obj;

            // Records ownership as 1 when added and 0 otherwise, and creates the key on first
            // sight.
            if (StaticData.PD.Clothes.ContainsKey(s))
            {
                StaticData.PD.Clothes[s] = we ? 1 : 0;
            }
            else
            {
                StaticData.PD.Clothes.Add(s, we ? 1 : 0);
            }
        }

        void Clothes_Change(ClothInfo we, bool dd)
        {
            // Keyed by slot, so removing an item writes -1, which InitSetting then skips on the
            // next load.
            StaticData.PD.ClothesOnHero[(int)we.SlotType] = dd ? we.ID : -1;
        }
    }
}
