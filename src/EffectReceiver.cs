/*
 * Routes effects to per-type handlers. SetEffect and SetEffects first check CanTakeEffects, then
 * InnerSetEffect picks a handler by the effect's EffectType. Types below the length of
 * effectReceivers index that array directly, and larger types are looked up in
 * uniqueEffectReceivers. Subclasses fill both collections, because CanTakeEffects and dispatch
 * both read them.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IEffectType
{
    /// <summary> /// Уникальный ID эффекта. Зарезервированные: 0 - DamageEffect, 1 - HealthEffect // Использовать 0 id запрещено! /// </summary>
    int EffectType { get; }
}

public interface IEffectTest<in T> where T : IEffectType
{
    void Set(T effect, GameObject target);
}

public abstract class EffectReceiver<T> : MonoBehaviour where T : IEffectType
{
    protected const int defUniqueEffects = 1;
    protected IEffectTest<T>[] effectReceivers;
    protected Dictionary<int, IEffectTest<T>> uniqueEffectReceivers;

    [SerializeField]
    protected bool takeEffects = true;

    public bool CanTakeEffects
    {
        // True only when the flag is set and at least one handler is registered; the setter
        // changes only the flag.
        get { return takeEffects && (effectReceivers.Length > 0 || uniqueEffectReceivers.Count > 0); }
        set { takeEffects = value; }
    }

    public virtual void SetEffects(T[] effects, GameObject target)
    {
        if (!CanTakeEffects || effects == null) return;

        for (int i = 0; i < effects.Length; ++i)
            InnerSetEffect(effects[i], target);
    }

    public virtual void SetEffect(T effect, GameObject target)
    {
        if (!CanTakeEffects) return;

        InnerSetEffect(effect, target);
    }

    void InnerSetEffect(T effect, GameObject target)
    {
        if (effect == null) return;

        var type = effect.EffectType;

        if (effectReceivers.Length > type)
        {
            // An empty slot drops the effect silently, for example type 1 when only slot 0 is
            // filled.
            if (effectReceivers[effect.EffectType] == null) return;

            effectReceivers[effect.EffectType].Set(effect, target);
        }
        else
        {
            // Type 0 reaches this branch only when the array is empty, and it is never looked up
            // in the dictionary.
            if (type == 0) return;

            IEffectTest<T> rec;

            if (uniqueEffectReceivers.TryGetValue(type, out rec))
                rec.Set(effect, target);
        }
    }

    public IOwner Owner { get { return null; } }
}
