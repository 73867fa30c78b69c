/*
 * Gathers references to a character's components, exposes them through the owner and receiver
 * interfaces, and links its subsystems through small binder objects. Awake runs Init once. Init
 * first caches components on the root object, then the health, drop, vehicle-entry and limb
 * components, and last the child components and IContainerInit children, which each receive this
 * object. Start runs after Awake, so the binders it creates find Inventory, CombatControl, AI and
 * the vehicle component already assigned. Hits on any child limb are traced back to this character
 * through IsOwner and the range-hit handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterInfo : MonoBehaviour, IOwner, IReceiver, IRangeHitReceiver
{
    /// <summary>
    /// These component references are filled by Init at runtime and are not saved by Unity
    /// serialization, so they stay null until Awake or an explicit Init call.
    /// </summary>
    [System.NonSerialized] public Transform TF;
    [System.NonSerialized] public Transform Parent;
    [System.NonSerialized] public GameObject GO;
    [System.NonSerialized] public Rigidbody RB;
    [System.NonSerialized] public Animator Anim;
    [System.NonSerialized] public CapsuleCollider CLD;
    [System.NonSerialized] public Healther LifeControl;
    [System.NonSerialized] public ThirdPersonCharacter MoveControl;
    [System.NonSerialized] public ImprovedAICharacterControl AI;
    [System.NonSerialized] public VisualGetInCar GetCarControl;
    [System.NonSerialized] public Character Character;
    [System.NonSerialized] public IKController IK;
    [System.NonSerialized] public AnimatorWrapper AW;
    [System.NonSerialized] public CharacterCombat CombatControl;
    [System.NonSerialized] public CharacterInventory Inventory;
    [System.NonSerialized] public NPC_HumanAI_Controller NPC_AI;
    [System.NonSerialized] public CharacterEffectReceiver CharacterEffectReceiver;
    [System.NonSerialized] public DropOnEvents DropOnDeath;
    [System.NonSerialized] public IChooseWeapon WeaponControl;
    [System.NonSerialized] public Damager DamagerControl;
    public bool TakeEffects = true;
    private bool isInit;
    /// <summary>
    /// Holds every CharacterLimb under this object, inactive ones included, as collected by
    /// InitialLimbs. IsOwner, the limb damage setters and range-hit handling all scan this array.
    /// </summary>
    private CharacterLimb[] limbs;

    /// <summary>
    /// Each flag chooses whether Start creates the matching binder: inventory with combat, combat
    /// target with AI, and vehicle entry with AI NavMesh checking.
    /// </summary>
    [SerializeField] bool BindInvVSCombat = true;
    [SerializeField] bool BindAIvsCombat = true;
    [SerializeField] bool m_BindAIvsVehicleControl = true;
    List<IBindable> binds = new List<IBindable>(10);
    

    public TypeOwner GetTypeOwner { get { return TypeOwner.Character; } }

    /// <summary>
    /// Returns true for the character's root object or any limb object. A null transform or any
    /// other object gives false.
    /// </summary>
    public bool IsOwner(Transform thisTransform)
    {
        if (thisTransform == null)
            return false;

        GameObject _go = thisTransform.gameObject;

        if (_go == GO)
            return true;

        for (int i = 0; i < limbs.Length; i++)
        {
            if (limbs[i].GO == _go)
                return true;
        }

        return false;
    }

    public GameObject GameObj { get { return GO; } }

    public IOwner Owner { get { return this; } }

    public bool CanTakeEffects { get { return TakeEffects; } }

    public IDamageReceiver DamageReceiver { get { return LifeControl; } }

    /// <summary>
    /// The character supplies no physics-force, collision or melee receiver, so these return null.
    /// Range hits are handled by this object and effects go to the effect receiver component.
    /// </summary>
    public IPhysicsForceReceiver PhysicsForceReceiver { get { return null; } }

    public ICollisionReceiver CollisionReceiver { get { return null; } }

    public IEffectReceiver EffectReceiver { get { return CharacterEffectReceiver; } }

    public IMeleeHitReceiver MeleeHitReceiver { get { return null; } }

    public IRangeHitReceiver RangeHitReceiver { get { return this; } }

    void InitialLimbs()
    {
        // The true argument includes inactive limbs, and each limb is given this object as its
        // receiver so its lookups forward here.
        limbs = GetComponentsInChildren<CharacterLimb>(true);
        for (int i = 0; i < limbs.Length; i++)
        {
            limbs[i].Init(this);
        }
    }

    /// <summary>
    /// Renderer.materials returns a copy of the array, so the slot is replaced in the copy and the
    /// whole array is assigned back. An index past the end leaves the materials as they were.
    /// </summary>
    void SetOneMatInRenderer(int index, Material mat)
    {
        MeshRenderer MR = GetComponent<MeshRenderer>();
        Material[] ms = MR.materials;
        if (index < ms.Length)
        {
            ms[index] = mat;
        }
        MR.materials = ms;
    }
    /// <summary>
    /// Set Percent Damage for limbs of the given type.
    /// </summary>
    public void LimbSetPercentDamage(TypeCharacterLimb limb, float percentDamage)
    {
        // Every limb of the given type gets the value, and the limb's setter turns negatives into
        // 0.
        for (int i = 0; i < limbs.Length; i++)
        {
            if (limbs[i].Limb == limb)
                limbs[i].PercentDamage = percentDamage;
        }
    }

    public void LimbSetMultPercentDamage(float multip)
    {
        // Zero or negative multipliers are ignored. Example: a limb at 0.7 with multip 2 becomes
        // 1.4.
        if (multip <= 0)
            return;

        for (int i = 0; i < limbs.Length; i++)
        {
            limbs[i].PercentDamage *= multip;
        }
    }

    /// <summary>
    /// Absorbs a ranged hit that lands on one of this character's limbs. The impulse is set to 0 so
    /// no push is applied, the Healther's blood object is moved to the hit point facing back
    /// against the shot direction, and true is returned. A hit on any other collider returns false
    /// and leaves the impulse unchanged.
    /// </summary>
    public bool SetRangeHitAbsorbLogicImpulse(ref RaycastHit hit, ref Vector3 dir, ref float impulse)
    {
        GameObject _go = hit.collider.gameObject;
        for (int i = limbs.Length - 1; i >= 0; i--)
        {
            if (limbs[i].GO == _go)
            {
                impulse = 0;

                if (LifeControl && LifeControl.bloodGo)
                {
                    LifeControl.bloodGo.transform.position = hit.point;
                    LifeControl.bloodGo.transform.rotation = Quaternion.LookRotation(-dir);
                }
                return true;
            }
        }

        return false;
    }

    public IAnchor Anchor { get { return Inventory; } }

    void Awake()
    {
        // Init is public and may already have been called by other code, so the flag stops a
        // second run.
        if (!isInit)
            Init();
    }

    /// <summary>
    /// Binding waits for Start so that every component's Awake, including Init on this one, has
    /// already run.
    /// </summary>
    void Start() { ActionsBinds(); }

    void PresetComponents()
    {
        IK = GO.GetComponentInChildren<IKController>(true);
        AW = GO.GetComponentInChildren<AnimatorWrapper>(true);
        MoveControl = GO.GetComponentInChildren<ThirdPersonCharacter>(true);
        AI = GO.GetComponentInChildren<ImprovedAICharacterControl>(true);
        Character = GO.GetComponentInChildren<Character>(true);
        CombatControl = GO.GetComponentInChildren<CharacterCombat>(true);
        Inventory = GO.GetComponentInChildren<CharacterInventory>(true);
        CharacterEffectReceiver = GO.GetComponentInChildren<CharacterEffectReceiver>(true);
        NPC_AI = GO.GetComponentInChildren<NPC_HumanAI_Controller>(true);
        // Each IContainerInit child gets this object. The inventory uses it to store itself into
        // Inventory and to build anchors from Anim, which is why the primary components are set
        // first.
        IContainerInit<CharacterInfo>[] containers = GO.GetComponentsInChildren<IContainerInit<CharacterInfo>>(true);
        for (int i = 0; i < containers.Length; i++)
        {
            containers[i].InitContainer(this);
        }
    }

    void ActionsBinds()
    {
        IBindable bind;
        if (BindInvVSCombat)
        {
            bind = new CombatVSInventory(this);
            bind.BindChanges(true);
            binds.Add(bind);
        }

        if (BindAIvsCombat)
        {
            bind = new CombatVSAI(this);
            bind.BindChanges(true);
            binds.Add(bind);
        }

        if (m_BindAIvsVehicleControl)
        {
            bind = new AIvsVehicle(this);
            bind.BindChanges(true);
            binds.Add(bind);
        }

    }

    public void Init()
    {
        // Root components come first because TF is passed to the drop component below and Anim is
        // needed by the containers in PresetComponents.
        PresetPrimaryComponents();

        LifeControl = GetComponentInChildren<Healther>(true);
        DropOnDeath = GetComponentInChildren<DropOnEvents>(true);
        if (DropOnDeath != null) DropOnDeath.SetLifeEvents(LifeControl, TF);
        GetCarControl = GetComponentInChildren<VisualGetInCar>(true);
        InitialLimbs();

        PresetComponents();

        isInit = true;
    }

    private void PresetPrimaryComponents()
    {
        GO = gameObject;
        TF = GO.transform;
        RB = GO.GetComponent<Rigidbody>();
        Anim = GO.GetComponent<Animator>();
        CLD = GO.GetComponent<CapsuleCollider>();
    }

    #region actions in bind

    /// <summary>
    /// Синхронизировать оружия и его идетификаторы у боевой системы и инвентаря.
    /// </summary>
    class CombatVSInventory : IBindable
    {
        CharacterInfo info;
        /// <summary>
        /// When true, a change of the inventory's weapon does not trigger Equip on the combat side.
        /// </summary>
        public bool InstanceSwitchWeapon;
        public CombatVSInventory(CharacterInfo chara)
        {
            info = chara;
            // Copies the combat default weapon into the inventory so both sides start with the
            // same one. It expects Inventory and CombatControl to be assigned.
            info.Inventory.Weapons.DefaultWeapon = info.CombatControl.DefaultWeapon;
        }

        public void BindChanges(bool value)
        {
            // Handlers are always removed first, so repeated calls with true never subscribe twice
            // and a call with false only unsubscribes.
            info.CombatControl.ChangeWeapon -= ChangeWeaponInventoryWithCombat;
            info.Inventory.Weapons.ChangeCurrentWeapon -= ChangeWeaponCombatWithInventory;

            if (value)
            {
                info.CombatControl.ChangeWeapon += ChangeWeaponInventoryWithCombat;
                info.Inventory.Weapons.ChangeCurrentWeapon += ChangeWeaponCombatWithInventory;
            }
        }

        /// <summary>
        /// Runs when the inventory's current weapon changes and asks the combat system to equip it,
        /// unless InstanceSwitchWeapon is set.
        /// </summary>
        void ChangeWeaponCombatWithInventory()
        {
            if (InstanceSwitchWeapon)
                return;

            info.CombatControl.Equip();
        }

        /// <summary>
        /// Runs when the combat system changes weapon and makes the inventory's current weapon
        /// real. If the combat type already equals its id, only the slot is equipped. An id of 0
        /// empties the slot and clears the weapon state and aim target. Any other id spawns the
        /// game prefab and sets it up.
        /// </summary>
        void ChangeWeaponInventoryWithCombat()
        {
            GlobalWeapon weapon = info.Inventory.Weapons.CurrentWeapon;
            int id = weapon.TYPE;
            if (info.CombatControl.CurrentTypeWeapon == id)
            {
                info.Inventory.Slots.EquipSlot(weapon.Info.SlotType);
                return;
            }

            if (id == 0)
            {
                info.Inventory.Slots.UnequipSlot(weapon.Info.SlotType);
                info.CombatControl.CurrentTypeWeapon = id;
                info.CombatControl.SetStateWeapon(null);

                if (info.IK != null)
                    info.IK.AimIK.AimTransform = null;
                return;
            }

            // A null prefab leaves everything unchanged, CurrentTypeWeapon included.
            GameObject _go = StaticDataObjects.Weapons.GetPrefab(id, (int)TypePrefab.Game);
            int slotType = weapon.Info.SlotType;
            if (_go != null)
            {
                _go = UnityEngine.Object.Instantiate(_go);
                info.Inventory.Weapons.SetEquipment(weapon.Info.SlotType, _go);

                IRangeWeapon iWeapon = _go.GetComponent<IRangeWeapon>();
                // The spawned instance must carry an IRangeWeapon component. It is set up with
                // this character and the inventory weapon before its aim point is passed to the
                // IK.
                iWeapon.Setup(info, weapon);

                if (info.IK != null)
                    info.IK.AimIK.AimTransform = iWeapon.GetView.TargetAim;

                info.CombatControl.CurrentTypeWeapon = id;
                // The animation set is looked up by the same weapon kind, and AnimReset is called
                // after it is applied.
                info.CombatControl.SetStateWeapon(GetRangeState(iWeapon, (WeaponsKinds)weapon.TYPE));
                info.AW.AnimsLogicSet(CharacterWeaponData.I.GetAnimations((WeaponsKinds)weapon.TYPE).Anims);
                info.AW.AnimReset();
            }
        }

        private IState GetRangeState(IRangeWeapon gun, WeaponsKinds TYPE)
        {
            // The returned state is always a CharacterRangeCombat over this gun. The weapon kind
            // only decides whether OnLayer gets true, for the six listed kinds, or false, for all
            // others.
            CharacterRangeCombat srategyAction = new CharacterRangeCombat(info.CombatControl, gun);
            switch (TYPE)
            {
                case WeaponsKinds.G_17:
                case WeaponsKinds.G_17_Laser:
                case WeaponsKinds.G_17_Muff:
                case WeaponsKinds.G_17_Laser_Muff:
                case WeaponsKinds.ShotShower:
                case WeaponsKinds.ShotShower_Muff:
                    {
                        info.CombatControl.OnLayer(true);
                        break;
                    }
                default:
                    info.CombatControl.OnLayer(false);
                    break;
            }

            return srategyAction;
        }
    }

    /// <summary>
    /// Синхронизировать цель управляемую у AI и боевой системы персонажа.
    /// </summary>
    class CombatVSAI : IBindable
    {
        CharacterInfo info;
        public CombatVSAI(CharacterInfo chara)
        {
            info = chara;
        }

        public void BindChanges(bool value)
        {
            // Binding is skipped when either the combat system or the AI is missing.
            if (info.CombatControl == null || info.AI == null)
                return;

            info.CombatControl.ChangeTarget -= ChangeTargetAIwithCombatRotateTarget;

            if (value)
            {
                info.CombatControl.ChangeTarget += ChangeTargetAIwithCombatRotateTarget;
            }
        }

        /// <summary>
        /// Each new combat target becomes the AI's rotate target, including null.
        /// </summary>
        void ChangeTargetAIwithCombatRotateTarget(Transform target)
        {
            info.AI.RotateTarget = target;
        }
    }
    /// <summary>
    /// Синхронизировать проверку на наличие на NavMesh в AI для активности н.п. умных мер во время входа и выхода из автомобиля
    /// </summary>
    class AIvsVehicle : IBindable
    {
        CharacterInfo info;
        public AIvsVehicle(CharacterInfo chara)
        {
            info = chara;
        }

        /// <summary>
        /// Entering a vehicle turns off the AI's NavMesh presence check, and leaving it turns the
        /// check back on.
        /// </summary>
        void OffAIAgentNavMesh(VehicleInfo vehicle)
        {
            info.AI.ActiveCheckAgentOnNavmesh = false;
        }

        void OnAIAgentNavMesh(VehicleInfo vehicle)
        {
            info.AI.ActiveCheckAgentOnNavmesh = true;
        }

        void IBindable.BindChanges(bool bind)
        {
            // Binding is skipped without a vehicle-entry component or an AI. Handlers are removed
            // before they are added.
            if (info == null || info.GetCarControl == null || info.AI == null)
                return;

            info.GetCarControl.InVehicle -= OffAIAgentNavMesh;
            info.GetCarControl.OutVehicle -= OnAIAgentNavMesh;

            if (bind)
            {
                info.GetCarControl.InVehicle += OffAIAgentNavMesh;
                info.GetCarControl.OutVehicle += OnAIAgentNavMesh;
            }
        }
    }

    /// <summary>
    /// Интерфейс для подписки и отписки синхронизации.
    /// </summary>
    interface IBindable
    {
        /// <summary>
        /// Passing true subscribes the binder's handlers, and passing false only removes them.
        /// </summary>
        void BindChanges(bool bind);
    }
    #endregion
}
