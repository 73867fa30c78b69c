/// <summary>
/// Vehicle receiver that builds the base dispatch tables in Start. Slot 0 of an array sized
/// MyEffect.CountTypeEffects gets a handler that passes damage to this object's IDamageReceiver,
/// scaled by Percent. The unique-effect dictionary starts empty, and the overrides pass straight to
/// the base checks.
/// </summary>
public sealed class VehicleEffectReceiver : EffectReceiver<MyEffect>, IEffectReceiver
{
    /// <summary>
    /// Multiplier for each damage hit: with 0.5, a DamageEffect of 10 deals 5, then its damage is
    /// set back to 10.
    /// </summary>
    public float Percent = 0.5f;

    void Start()
    {
        InitReceivers();
    }

    public override void SetEffects(MyEffect[] effects, UnityEngine.GameObject target)
    {
        base.SetEffects(effects, target);
    }

    public override void SetEffect(MyEffect effect, UnityEngine.GameObject target)
    {
        base.SetEffect(effect, target);
    }

    void InitReceivers()
    {
        effectReceivers = new IEffectTest<MyEffect>[MyEffect.CountTypeEffects];
        // GetComponent is read once, so damage goes to the IDamageReceiver present on this object
        // at Start.
        effectReceivers[0] = new VehicleDamageReceiver(GetComponent<IDamageReceiver>(), this);
        // Only the capacity is set; no unique receivers are added, so types at or above
        // CountTypeEffects find no handler.
        uniqueEffectReceivers = new System.Collections.Generic.Dictionary<int, IEffectTest<MyEffect>>(defUniqueEffects);
    }

    class VehicleDamageReceiver : IEffectTest<MyEffect>
    {
        IDamageReceiver dmgReceiver;
        VehicleEffectReceiver eff;

        public VehicleDamageReceiver() { }

        public VehicleDamageReceiver(IDamageReceiver receiver, VehicleEffectReceiver effRec)
        {
            dmgReceiver = receiver;
            eff = effRec;
        }

        public void SetReceiver(IDamageReceiver receiver) => dmgReceiver = receiver;
        public void Set(MyEffect effect, UnityEngine.GameObject target)
        {
            // Effects in slot 0 that are not DamageEffect are ignored.
            var dmg = effect as DamageEffect;
            if (dmg == null) return;
            // Scales the passed effect for this hit only, then restores its stored damage.
            var originalDamage = dmg.Damage;
            dmg.Damage *= eff.Percent;
            dmg.SetDamage(dmgReceiver);
            dmg.Damage = originalDamage;
        }
    }

    class VehiclePhysicsForceReceiver : IEffectTest<MyEffect>
    {
        public void Set(MyEffect effect, UnityEngine.GameObject target)
        {

        }
    }

    static readonly IEffectTest<MyEffect> dmgReceiver = new VehicleDamageReceiver();
    static readonly IEffectTest<MyEffect> forceReceiver = new VehiclePhysicsForceReceiver();

    /// <summary>
    /// The explicit interface members forward to the base class, so IEffectReceiver callers see the
    /// same values.
    /// </summary>
    IOwner IEffectReceiver.Owner { get { return Owner; } }
    bool IEffectReceiver.CanTakeEffects { get { return CanTakeEffects; } }
}
