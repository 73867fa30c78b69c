using System;
using UnityEngine;

/// <summary>
/// A bullet taken from the projectile pool: set at the muzzle, it sweeps a thin sphere over each
/// step of its flight and hands what it found to the hit manager, which ends it through SetHit.
/// Rocket changes the cast, the flight and the effects.
/// </summary>
public class Projectile : MonoBehaviour, IProjectile, IEffectDealer
{
    /// <summary>
    /// Status 1 adds the projectile to the ones the manager updates, 2 adds it and updates it at
    /// once, 0 removes it.
    /// </summary>
    public static event Action<IProjectile, int> Active;

    /// <summary>
    /// Called by a projectile whose cast found something.
    /// </summary>
    public static Action<Projectile, CastHitsInfo> RegistryHit;

    [SerializeField] private ProjectileType type;

    [NonSerialized] public ProjectileData Data;
    [NonSerialized] public Vector3 direction;
    [NonSerialized] public Transform TF;
    [NonSerialized] public GameObject GO;

    protected PhysicsCastData m_CastData;
    protected float lifeTime;
    protected bool EndMove;
    protected bool Finish;
    protected bool isEndCheckHit;

    private CastHitsInfo castHits;

    public ProjectileType Type { get { return type; } }

    public IOwner Owner { get { return Data != null ? Data.Owner : null; } }

    public virtual MyEffect[] Effects => new MyEffect[]
    {
        new WeaponDamageEffect((WeaponsKinds)Data.TypeWeapon, WeaponHitEffect.Bullet, Data.Damage).
            Set(gameObject, Owner),
    };

    void Awake()
    {
        TF = transform;
        GO = gameObject;
        Init();
    }

    protected virtual void Init()
    {
        castHits = new CastHitsInfo();
        // A thin sphere, not a ray: like the rocket's capsule it also finds the bodies the step
        // starts inside (at distance 0), so a shot fired point blank hurts what its muzzle is in;
        // the shooter's own body is passed over by the hit manager.
        m_CastData.PhysicsCast = PhysicsCast.Sphere;
        m_CastData.Radius = 0.01f;
        m_CastData.CountCast = PhysicsCountCast.All;
        m_CastData.Layers = -1;
        m_CastData.QueryTrigger = QueryTriggerInteraction.Collide;
    }

    public virtual void Set(ref Vector3 pos, ref Vector3 dir, ref ProjectileData data)
    {
        // Each projectile keeps its own copy, because hits spend its impulse.
        Data = data.Copy();
        TF.position = pos;
        direction = dir.normalized;
        if (direction != Vector3.zero)
        {
            TF.rotation = Quaternion.LookRotation(direction);
        }
        lifeTime = Data.LifeTime;
        EndMove = Finish = isEndCheckHit = false;
        Activation(true);
        if (Active != null)
        {
            Active(this, Data.Instantly ? 2 : 1);
        }
    }

    public void SetParent(Transform par)
    {
        TF.SetParent(par, true);
    }

    /// <summary>
    /// Casts over the step ahead before the hit manager runs.
    /// </summary>
    public void PreUpdate()
    {
        if (isEndCheckHit)
        {
            return;
        }
        bool hit = CheckHit();
        if (Data.Instantly)
        {
            // The whole distance has been swept; without a hit nothing is left to do.
            isEndCheckHit = EndMove = true;
            Finish = !hit;
        }
    }

    public void ManualUpdate()
    {
        if (Finish || lifeTime <= 0)
        {
            if (Active != null)
            {
                Active(this, 0);
            }
            return;
        }
        if (!EndMove)
        {
            Move();
        }
        lifeTime -= Time.deltaTime;
    }

    public virtual bool CheckHit()
    {
        m_CastData.Position1 = TF.position;
        m_CastData.Direction = direction;
        m_CastData.Distance = Data.Instantly ? Data.MaxDistance : Data.Speed * Time.deltaTime;
        castHits.Cast(m_CastData);
        var result = castHits.count > 0;
        if (result && RegistryHit != null)
        {
            RegistryHit.Invoke(this, castHits);
        }
        return result;
    }

    public virtual void Move()
    {
        TF.position += direction * Data.Speed * Time.deltaTime;
    }

    /// <summary>
    /// The hit manager reports where the flight stopped and the impulse left; a bullet ends at the
    /// first hit that stops it.
    /// </summary>
    public virtual void SetHit(float impulse, Vector3 pos)
    {
        Data.Impulse = impulse < 0 ? 0 : impulse;
        TF.position = pos;
        isEndCheckHit = EndMove = Finish = true;
    }

    public void Activation(bool status)
    {
        GO.SetActive(status);
    }

    public void Reset()
    {
        EndMove = Finish = isEndCheckHit = false;
        lifeTime = 0;
    }
}
