/*
 * Tracks a ground vehicle's hit points. Collisions and direct damage become life loss, then smoke
 * and fire effects, and finally an explosion that spawns a wreck and deactivates the object. Every
 * loss goes through SetDamage, which clamps the damage to the remaining life and notifies Change,
 * NewChange and the static GlobalTakenDamage. It then picks a stage from the new life: above 1.3 ×
 * burnHP the effect is removed, then smoke, then fire with the Burn coroutine, then Explode.
 * Explode sets IsExplode so later hits are ignored, and re-enabling the object runs SetDefault
 * through OnEnable, which restores full life.
 */
using CARS.VisualEffects;
using System;
using System.Collections;
using UnityEngine;

public class CarLife : VehicleLife, IDamageReceiver, ILife, IHealth, IArmor
{
    /// <summary>
    /// Starts with an empty delegate so it can be raised without a null check; being static, its
    /// subscribers outlive any single car until ResetGlobalEvents replaces it.
    /// </summary>
    public static event EventHandler<DamageArgs> GlobalTakenDamage = delegate { };

    public delegate void MonoBehaviourEventHandler<T>(MonoBehaviour sender, T args);

    /// <summary>
    /// Если включить бессмертие то не будет взрываться
    /// </summary>
    public bool Immortal;

    public float MaxLifes = 100;   

    /// <summary>
    /// Life at or below which the car burns; 1.3 times this is the smoke threshold, which is 65
    /// with the default 50.
    /// </summary>
    public float burnHP = 50;
    public float burnTick = 5;
    [SerializeField]
    bool m_IsExplodable = true;
    [SerializeField]
    bool m_ImmuneExplosionForce = false;    
    [SerializeField]
    float lifes = 100;
    [SerializeField]
    float MinDamageByHit = .5f;
    [SerializeField]
    float MaxDamageByHit = 15;
    [SerializeField]
    float DamageForCrash = 10;

    [SerializeField]
    float VisualParticleDamageByHit = 3;
    [SerializeField]
    Transform VisualEngineEffect;
    GameObject tmpVisualEffect;
    LifeArgs lifeArgs = new LifeArgs();
    [SerializeField]
    bool logging = false;
    bool fire = false;
    bool smoke = false;
    bool IsExplode = false;

    private GroundVehicle veh;
    private GameObject selfGO;
    private DamageArgs args;

    private Coroutine burnCoroutine;

    public float HealthPoints
    {
        get
        {
            return lifes;
        }

        set
        {
            lifes = value;
        }
    }

    public float ArmorPoints
    {
        get
        {
            return 0;
        }

        set
        {
            
        }
    }

    public bool Lived
    {
        get
        {
            return HealthPoints > 0;
        }
    }

    public bool ImmuneExplosionForce
    {
        get
        {
            return m_ImmuneExplosionForce;
        }

        set
        {
            m_ImmuneExplosionForce = value;
        }
    }
    public override event Action<GameObject> OnDeath;
    public override event Action Burning;
    public event System.EventHandler<LifeArgs> Change;
    public event MonoBehaviourEventHandler<LifeArgs> NewChange;
    public float Life
    {
        get
        {
            return lifes;
        }
    }

    public bool IsFire
    {
        get
        {
            return fire;
        }
    }
    public static void ResetGlobalEvents()
    {
        GlobalTakenDamage = delegate { };
    }
    public static YieldInstruction waitASecond = new WaitForSeconds(1);

    /// <summary>
    /// Waits one second, then deals burnTick every second while life stays above 0 and at or below
    /// burnHP; with defaults, a fire starting at 40 takes eight ticks of 5 to reach 0 and explode
    /// through SetDamage.
    /// </summary>
    IEnumerator Burn()
    {
        yield return waitASecond;
        while (lifes <= burnHP && lifes > 0)
        {
            SetDamage(burnTick);
            yield return waitASecond;
        }
    }

    void Awake()
    {
        veh = GetComponent<GroundVehicle>();
        args = new DamageArgs();

        selfGO = gameObject;

        // Overrides any serialized burnTick: with burnHP 50 each burn tick deals 5.
        burnTick = burnHP / 10;
    }
    void OnEnable()
    {
        SetDefault();
    }

    /// <summary>
    /// Values of zero or less, such as the default -1, leave life at MaxLifes; others are clamped
    /// to MaxLifes.
    /// </summary>
    public void Repair(float curLifes = -1)
    {
        SetDefault();
        if (curLifes > 0)
        {
            lifes = Mathf.Clamp(curLifes, 0, MaxLifes);
        }
    }

    public void SetDefault()
    {
        lifes = MaxLifes;

        // Stops a running Burn so a repaired or re-enabled car does not keep losing life.
        StopAllCoroutines();
        fire = false;
        smoke = false;
        IsExplode = false;

        if (tmpVisualEffect != null)
        {
            VisualEffectController.KillVisualEffect(tmpVisualEffect);
        }
    }

    void OnCollisionEnter(Collision c)
    {
        if (veh == null || veh.RB == null)
        {
            return;
        }

        // Cars that are not explodable take no collision damage at all.
        if (m_IsExplodable == false)
        {
            return;
        }

        // Impulse per unit mass, capped at MaxDamageByHit: with defaults a reading of 20 becomes
        // 15, and a hit from a tank then multiplies that to 1500, past the cap.
        var hitForce = Mathf.Clamp((c.impulse / veh.RB.mass).magnitude, 0, MaxDamageByHit);
        GameObject damageSource = null;
        IOwner owner = null;
        if (hitForce > MinDamageByHit)
        {
            damageSource = c.gameObject;
            GroundVehicle _v = c.gameObject.GetComponent<GroundVehicle>();
            if (_v != null)
            {            
                owner = _v.Owner;
                if (_v is CarInfo && ((CarInfo)_v).Kind == CarsKinds.Tank)
                    hitForce *= 100;
            }
        }
        
        if (hitForce > VisualParticleDamageByHit)
        {
            VisualEffectController.VisualEffect_PUFFBLACK(new DefaultParameters(c.contacts[0].point, Quaternion.identity));
        }

        // Only a strong hit, 10 or more by default, triggers the controller's BigCrash, and only
        // if the vehicle's details do not block it.
        if (hitForce >= DamageForCrash && !veh.Details.BlockMotoFall)
        {
            veh.linkToController.BigCrash();
        }

        if (hitForce > MinDamageByHit)
        {
            SetDamage(hitForce, false, damageSource, owner);
        }
    }
   
    public bool CanDamage
    {
        get { return true; }
    }

    ValueInfo IHealth.HealthPoints { get; set; }
    ValueInfo IArmor.ArmorPoints { get; set; }

    public void SetDamage(float dmg)
    {
        SetDamage(dmg, false, null, null);
    }
   
    void OnTakenDamage(int inDmg, int receiverDmg, bool ignoreArmor, GameObject dmgSource, IOwner owner)
    {
        args.SetObjects(ignoreArmor, dmgSource, owner).SetDamage(inDmg, receiverDmg);
        GlobalTakenDamage(this, args);
    }

    public void SetDamage(float v, bool ignoreArmor, GameObject subject, IOwner owner)
    {
        if (Immortal || IsExplode)
            return;

        if (v < 0)
            return;

        var curLife = lifes;
        // Damage beyond the remaining life is not counted: 30 against 20 life removes 20, and 20
        // is reported as the received damage.
        var retDmg = v > curLife ? curLife : v;
        lifes -= retDmg;
        ValueInfo valueInfo;
        valueInfo = new ValueInfo();
        valueInfo.Min = 0;
        valueInfo.Max = MaxLifes;
        valueInfo.Value = lifes;
        valueInfo.Set(ref valueInfo);

        lifeArgs.SetHealth(ref valueInfo);

        if (Change != null)
            Change(this, lifeArgs);
        if (NewChange != null)
            NewChange(this, lifeArgs);

        // lifeArgs is one shared instance reset right after the handlers run, so handlers must use
        // it during the call and not keep it.
        lifeArgs.Reset();

        // Incoming and received damage are truncated to int, so 7.9 is reported as 7.
        OnTakenDamage((int)v, (int)retDmg, ignoreArmor, subject, owner);

        if (lifes <= 0)
        {///vzriv
            Explode();
        }
        else
        if (lifes <= burnHP)
        {///v ogne
            // The fire flag makes the effect, the Burning event and the Burn coroutine start once
            // per burn; SetDefault clears it.
            if (fire == false)
            {
                fire = true;
                if (Burning != null)
                    Burning();
                VisualEffectController.KillVisualEffect(tmpVisualEffect);

                tmpVisualEffect = CarVisualEffectController.CreateFire(new DefaultParameters(VisualEngineEffect), false);

                StartCoroutine(Burn());
            }
        }
        else
        if (lifes <= burnHP+burnHP*0.3f)
        {///dim
            if (smoke == false)
            {
                smoke = true;
                VisualEffectController.KillVisualEffect(tmpVisualEffect);
                
                tmpVisualEffect = CarVisualEffectController.CreateSmoke(new DefaultParameters(VisualEngineEffect));
            }
        }
        else
        {///net191
            VisualEffectController.KillVisualEffect(tmpVisualEffect);
        }
    }

    void Explode()
    {
        // Set first so any further SetDamage call returns at once.
        IsExplode = true;
        
        StopAllCoroutines();

        VisualEffectController.KillVisualEffect(tmpVisualEffect);
        // Explodable cars get the explosion effect and a wreck built from the deformable mesh;
        // others spawn a crushed version through their WreckedTelec component.
        if (m_IsExplodable)
        {
            VisualEffectController.VisualEffect_VEHICLE_EXPLODE(
            new DefaultParameters(veh.TF.position, veh.TF.rotation),
              true, true, MasterScript.rand.Next(4, 10), 1, -1, -1, -1, -1, -1);
            WreckedVehiclesController.I.SpawnWreck(veh, veh.linkToController.GetDeformableMeshFilter());
        }else
            GetComponent<WreckedTelec>().SpawnCrushed();

        if (OnDeath != null)
            OnDeath(selfGO);

        if (OnAfterDeath != null)
        {
            OnAfterDeath(selfGO);
        }
        // Runs after both death events, so their handlers still see an active object.
        selfGO.SetActive(false);
    }

    public override event Action<GameObject> OnAfterDeath;
}
