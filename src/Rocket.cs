/*
 * Moves a projectile along its direction each frame and detects hits with a vertical capsule cast
 * through a CastHitsInfo created in Init, so Init must run before CheckHit. CheckHit reports any
 * hits through the static RegistryHit event. SetHit then stores a positive impulse or ends the
 * flight with an impact effect.
 */
using System;
using UnityEngine;

/// <inheritdoc />
/// <summary>
/// Некий класс ракеты
/// </summary>
public class Rocket : Projectile
{
    #region Constant

    /// <summary>
    /// Скейл для скорости ракеты
    /// </summary>
    private const float speedScale = 8f;

    #endregion

    #region Private variables

    /// <summary>
    /// След за ракетой
    /// </summary>
    private TrailRenderer trail;
    private bool useTrail;

    protected CastHitsInfo hitsInfo;

    #endregion

    #region Inspector variables

    /// <summary>
    /// Радиус каста
    /// </summary>
    [SerializeField] private float radiusHit = 0.3f;

    /// <summary>
    /// Высота капсулы для каста
    /// </summary>
    [SerializeField] private float heightHit = 0.3f;

    #endregion

    #region Other methods

    /// <summary>
    /// The capsule spans heightHit above and below the rocket, so y 5 with heightHit 0.3 gives 5.3
    /// and 4.7. Mask -1 covers all layers, and triggers count. Instant rockets sweep MaxDistance at
    /// once, while others sweep exactly the step Move takes this frame.
    /// </summary>
    protected virtual void Cast()
    {
        m_CastData.Position1 = TF.position;
        m_CastData.Position2 = m_CastData.Position1;
        m_CastData.Position1.y += heightHit;
        m_CastData.Position2.y -= heightHit;

        hitsInfo.CapsuleCast(m_CastData.Position1, m_CastData.Position2, radiusHit, direction,
            Data.Instantly ? Data.MaxDistance : Data.Speed * TimeManager.TimeDeltaTime,
            -1, QueryTriggerInteraction.Collide);
    }

    private void UpdateView()
    {
    }

    private void ResetView()
    {
    }
    
    #endregion

    protected override void Init()
    {
        hitsInfo = new CastHitsInfo();
        trail = GetComponentInChildren<TrailRenderer>(true);
    }

    public override void Move()
    {
        UpdateView();

        // For example, a unit direction, Speed 10 and a 0.02 delta advance the rocket 0.2 units.
        var dist = direction * Data.Speed * TimeManager.TimeDeltaTime;
        var newPos = TF.position + dist;

        InnerMove(ref newPos);
    }

    private void InnerMove(ref Vector3 newPos)
    {
        TF.position = newPos;
    }

    /// <summary>
    /// Orders hits by ascending distance. It fits Comparison&lt;RaycastHit&gt;, so Array.Sort can
    /// use it on the first count entries of Hits.
    /// </summary>
    public static int CompareHitsByDistance(RaycastHit x, RaycastHit y)
    {
        return x.distance.CompareTo(y.distance);
    }
    
    public override MyEffect[] Effects => new MyEffect[]
    {
        new WeaponDamageEffect((WeaponsKinds) Data.TypeWeapon, WeaponHitEffect.Rocket, Data.Damage).
            Set(gameObject, Owner),
    };

    public override bool CheckHit()
    {
        Cast();
        var result = hitsInfo.count > 0;
        if (result && Projectile.RegistryHit != null)
        {
            // Listeners receive the shared hitsInfo, which the next cast overwrites.
            Projectile.RegistryHit.Invoke(this, hitsInfo);
        }
        return result;
    }

    public override void Set(ref Vector3 pos, ref Vector3 dir, ref ProjectileData data)
    {
        base.Set(ref pos, ref dir, ref data);

        if (trail != null)
        {
            trail.gameObject.SetActive(true);
            // Clear drops old trail points so no streak is drawn from the previous position.
            trail.Clear();
        }

        lifeTime = data.LifeTime;
        ResetView();
    }

    public override void SetHit(float impulse, Vector3 pos)
    {
        // A negative impulse is stored as 0 and takes the branch below. A positive impulse only
        // updates Data, and the rocket keeps flying.
        Data.Impulse = impulse < 0 ? 0 : impulse;

        if (impulse <= 0)
        {
            VisualEffectController.AAAAAAAAAAAAAAAAAAAAAsy(
                   new DefaultParameters(pos,
                       TransEx.RotZero),
                   tr: true,
                   sound: true,
                   MasterScript.rand.Next(4, 10),
                   1f,
                   10f,
                   2f,
                   precentLosshealth: -1);

            isEndCheckHit = EndMove = Finish = true;
        }
    }
}
