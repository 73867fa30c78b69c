/*
 * Drives a character's weapon-combat state by setting animator layer 1, aim IK and movement input.
 * Awake builds everything from the sibling CharacterInfo: an input buffer, the nested
 * CombatTransition, the IK reference, and a default weapon with a CharacterFightCombat state. Each
 * LateUpdate syncs aim IK with the target, updates the active IState, resets InputData, runs the
 * life and fall checks, then updates the transition. The transition calls StartAll when it starts,
 * BreakAll when it breaks and ExitAll when it completes, and ExitAll copies NextState into
 * CurrentState.
 */
using UnityEngine;

public class CharacterCombat : MonoBehaviour
{
    public CharacterWeaponCombat NextState;
    public CharacterWeaponCombat CurrentState;
    /// <summary>
    /// Cleared by Equip and when ReturnBackWeapon ends; while false and AutoEquipWeapon is on,
    /// AITargetControl requests a weapon pick-up every frame.
    /// </summary>
    public bool IsEquipWeapon;
    
    [System.NonSerialized]
    [HideInInspector]
    public Animator Anim;
    [System.NonSerialized] 
    public CombatTransition Transition;
    
    /// <summary>
    /// Set by OnLayer; while true, leaving Relax raises animator layer 1 to full weight and
    /// entering Relax drops it to zero.
    /// </summary>
    private bool _isNotLayer;
    public InputCharacterCombat InputData;
    public bool AutoEquipWeapon = true; //Автоматически одеть оружие на себя, если есть
    public bool AutoReload = true; //Автоматически перезаряжать после обоймы

    [System.NonSerialized] [HideInInspector]
    public IKController IK;
    private GlobalWeapon _defaultWeapon;
    private IState _defaultIState;
    private IState _currentIState;
    private CharacterInfo _charInfo;
    private Transform _target;
    private Transform _targetAimPoint;
    /// <summary>
    /// Records that the target was cleared through SetTarget, so ChangeCombat can spot a target
    /// that became null another way, such as a destroyed object, and clear it just once.
    /// </summary>
    private bool _isNullTarget;
    
   /// <summary>
   /// Unlike ExitAll, this raises ChangeWeapon whatever AutoEquipWeapon says.
   /// </summary>
   public void Equip()
   {
       IsEquipWeapon = false;
       if (ChangeWeapon != null)
           ChangeWeapon.Invoke();
   }

    /// <summary>
    /// A broken transition out of an aiming state puts back the full aim IK weight that StartAll
    /// may have zeroed.
    /// </summary>
    public void BreakAll()
    {
        switch (CurrentState)
        {
            case CharacterWeaponCombat.Aim:
            case CharacterWeaponCombat.Attack:
            case CharacterWeaponCombat.BetweenAttacks:
                IK.AimIK.IKPositionWeight = 1;
                break;
        }
    }
    public void StartAll()
    {
        switch (CurrentState)
        {
            case CharacterWeaponCombat.Aim:
            case CharacterWeaponCombat.Attack:
            case CharacterWeaponCombat.BetweenAttacks:
                // Aim IK is switched off only when leaving the aiming group, so moves among Aim,
                // Attack and BetweenAttacks keep it on.
                if (NextState!=CharacterWeaponCombat.BetweenAttacks && NextState!=CharacterWeaponCombat.Aim &&
                    NextState!=CharacterWeaponCombat.Attack)
                {
                    IK.AimIK.IKPositionWeight = 0;
                }
                break;
            case CharacterWeaponCombat.Relax:
                if (_isNotLayer)
                {
                    Anim.SetLayerWeight(1,1.0f);
                }
                break;
        }
        switch (NextState)
        {
            case CharacterWeaponCombat.Aim:
            case CharacterWeaponCombat.Attack:
            case CharacterWeaponCombat.BetweenAttacks:
                _charInfo.MoveControl.Input.TypeMove[2] = 1;

                break;
            case CharacterWeaponCombat.PickUpWeapon:
                break;
            case CharacterWeaponCombat.ReturnBackWeapon:
                break;
        }
    }
    public void ExitAll()
    {
        switch (CurrentState)
        {
            case CharacterWeaponCombat.PickUpWeapon:
                break;
            case CharacterWeaponCombat.ReturnBackWeapon:
                IsEquipWeapon = false;
                if (AutoEquipWeapon)
                {
                    if (ChangeWeapon != null)
                        ChangeWeapon.Invoke();
                }
                break;
        }
        // ChangeWeapon handlers above still see the old CurrentState, while the entry handling
        // below sees the new one.
        CurrentState = NextState;

        switch (NextState)
        {
            case CharacterWeaponCombat.Aim:
            case CharacterWeaponCombat.Attack:
            case CharacterWeaponCombat.BetweenAttacks:
                // Weight follows the aim point, so entering Attack with no target gives 0 and with
                // a target gives 1.
                IK.AimIK.IKPositionWeight = (_targetAimPoint == null) ? 0 : 1;

                break;
            case CharacterWeaponCombat.Relax:
                if (_isNotLayer)
                {
                    Anim.SetLayerWeight(1,0.0f);
                }
                _charInfo.MoveControl.Input.TypeMove[1] = 1;
                break;
        }
    }
    /// <summary>
    /// OnLayer(false) forces layer 1 to full weight at once, while OnLayer(true) only sets the flag
    /// and leaves the weight to the next Relax transitions.
    /// </summary>
    public void OnLayer(bool b)
    {
        _isNotLayer = b;
        if (!b)
        {
            Anim.SetLayerWeight(1,1.0f);
        }
    }

    /// <summary>
    /// _charInfo must be fetched first, because Anim and IK are read from it; weapon entry 0
    /// becomes the default weapon.
    /// </summary>
    void Init()
    {
        _charInfo = GetComponent<CharacterInfo>();
        InputData = new InputCharacterCombat();
        Anim = _charInfo.Anim;

        Transition = new CombatTransition(this);
        IK = _charInfo.IK;
        var wep =StaticDataObjects.Weapons.GetInfo(0);
        SetDefaultWeapon(new GlobalWeapon(wep),new CharacterFightCombat(this));
        Anim.AddBone("AimPoint",HumanBodyBones.Chest);
    }

    private int _currentTypeWeapon;
    /// <summary>
    /// Replaces both the default and the current state without calling Exit on the old state or
    /// Start on the new one.
    /// </summary>
    public void SetDefaultWeapon(GlobalWeapon weapon, IState state)
    {
        _currentIState = _defaultIState = state;
        _defaultWeapon = weapon;
            _currentTypeWeapon = _defaultWeapon.TYPE;
    }

    public GlobalWeapon DefaultWeapon
    {
        get { return _defaultWeapon; }
    }

    public int CurrentTypeWeapon
    {
        get { return _currentTypeWeapon; }
        set { _currentTypeWeapon = value; }
    }

    /// <summary>
    /// A null state falls back to the default state, and passing the state that is already current
    /// exits it and starts it again.
    /// </summary>
    public void SetStateWeapon(IState state)
    {
        if (state == null)
            state = _defaultIState;

        if (_currentIState != null)
        {
         _currentIState.Exit();   
        }

        _currentIState = state;

        if (_currentIState != null)
        {
          _currentIState.Start();   
        }
    }

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Starts the state set during Awake, since SetDefaultWeapon does not start it.
    /// </summary>
    void Start()
    {
        if (_currentIState!=null)
            _currentIState.Start();
    }

    void OnEnable()
    {
        ResetLayer();
    }

    /// <summary>
    /// Drops layer 1 to zero when there is no weapon inventory, or when the current subtype is -1,
    /// 0, FISTS, PISTOL or SUBMACHINE; any other subtype keeps the current weight.
    /// </summary>
    public void ResetLayer()
    {
        bool setlayer = false;
        setlayer = _charInfo.Inventory.Weapons == null;
        if (!setlayer)
        {
            int type = (int)_charInfo.Inventory.Weapons.CurrentSubTypeWeapon;
            WeaponsSubTypes res = (WeaponsSubTypes) type;
            setlayer = (type == -1 || res == WeaponsSubTypes.FISTS || (int)res == 0 ||
                        res==WeaponsSubTypes.PISTOL || res==WeaponsSubTypes.SUBMACHINE);
        }
        
        if (setlayer)
        {
            if (_charInfo.Anim.GetLayerWeight(1) > 0)
            {
                _charInfo.Anim.SetLayerWeight(1,0);
            }
        }
    }
    
    /// <summary>
    /// The input reset comes before AITargetControl, so a pick-up request made there is not cleared
    /// within the same frame.
    /// </summary>
    void LateUpdate()
    {
        if (IK != null)
        {
            ChangeCombat();
        }
        if (_currentIState!=null)
            _currentIState.Update();
        InputData.Reset(false);
        AITargetControl();
        Transition.Update();

    }
   
    /// <summary>
    /// Returns early while any needed component is missing; a dead or falling character has its
    /// input reset, TypeMove[1] set, aim IK zeroed and its target cleared.
    /// </summary>
    void AITargetControl()
    {
        if (_charInfo == null || _charInfo.LifeControl == null || _charInfo.MoveControl == null)
        {
            return;
        }
      
        if (!_charInfo.LifeControl.isLived || _charInfo.MoveControl.IsFallState)
        {
            InputData.Reset(false);
            _charInfo.MoveControl.Input.TypeMove[1] = 1;
            if (IK!=null)
                IK.AimIK.IKPositionWeight = 0;
            Target = null;
        }
        else
        {
            if (AutoEquipWeapon && !IsEquipWeapon)
            {
                InputData.PickUpWeapon = 1;
            }
        }
    }

    public event System.Action<Transform> ChangeTarget;
    public Transform Target
    {
        get { return _target; }
        set
        {
            // Assigning the character's own transform is ignored, and so is assigning the current
            // target again, so ChangeTarget fires only on a real change.
            if (value != _charInfo.TF && _target != value)
            {
                SetTarget(value);
            }
        }
    }

    public Transform AimTarget
    {
        get { return _targetAimPoint; }
    }

    /// <summary>
    /// The aim point is the target's child found by the name "AimPoint", which is the name Init
    /// registers on this character's chest, or the target itself when no such child exists.
    /// </summary>
    void SetTarget(Transform targ)
    {
        _target = targ;
        bool aim = _target == null;
        _targetAimPoint = aim? null : _target.FindByName("AimPoint");

        if (!aim && _targetAimPoint == null)
        {
            _targetAimPoint = _target;
        }
        _isNullTarget = aim;
        if (ChangeTarget != null)
        {
            ChangeTarget(_target);
        }
    }

    public event System.Action ChangeWeapon;
    public event System.Action<CharacterWeaponCombat, CharacterWeaponCombat> ChangeCombatState;
    public event System.Action<int> TransitionAction;
    
    /// <summary>
    /// With an aim point, it points aim IK at it and requests aiming for this frame; without one,
    /// it clears the IK target and zeroes the weight only in Relax.
    /// </summary>
    public void ChangeCombat()
    {
        if (_target == null && !_isNullTarget)
        {
            _isNullTarget = true;
            SetTarget(null);
        }
        //Если есть АимПоинт, то задать IK на цель
        if (_targetAimPoint != null)
        {
            IK.AimIK.AimTarget = _targetAimPoint;
            InputData.Aim = 1;
        }
        else
        {
            IK.AimIK.AimTarget = null;
            if (CurrentState == CharacterWeaponCombat.Relax)
                IK.AimIK.IKPositionWeight = 0;
        }
    }
    

    /// <summary>
    /// Routes the base Transition callbacks to the owning component's StartAll, BreakAll and
    /// ExitAll.
    /// </summary>
    public sealed class CombatTransition : Transition
    {
        
        CharacterCombat Combat;
        public CombatTransition(CharacterCombat combat)
        {
            this.Combat = combat;
        }

        public override void Break()
        {
            Combat.BreakAll();
        }

        public override void Complete()
        {
            Combat.ExitAll();
        }

        protected override void OnStart()
        {
            Combat.StartAll();
        }
    }
}
