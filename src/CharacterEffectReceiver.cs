/*
 * Hands effects that reach a character to per-type handlers. Awake caches the CharacterInfo and
 * builds the handler table, whose first slot is a damage handler bound to the character's
 * LifeControl cast to IDamageReceiver. That handler ignores effects that are not DamageEffect and
 * applies damage through the bound receiver, weighted by the limb that was hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterEffectReceiver : EffectReceiver<MyEffect>, IEffectReceiver
{
    private CharacterInfo character;

    private void Awake()
    {
        // Must run before InitReceivers, because the damage handler captures this character and
        // its LifeControl.
        character = GetComponent<CharacterInfo>();
        InitReceivers();
    }

    public override void SetEffects(MyEffect[] effects, GameObject target = null)
    {
        base.SetEffects(effects, target);
    }
    public override void SetEffect(MyEffect effect, GameObject target = null)
    {
        base.SetEffect(effect, target);
    }

    void InitReceivers()
    {
        // Sized by MyEffect.CountTypeEffects, but only index 0 is filled here.
        effectReceivers = new IEffectTest<MyEffect>[MyEffect.CountTypeEffects];
        effectReceivers[0] = new CharacterDamageReceiver(character, (IDamageReceiver)character.LifeControl);

        uniqueEffectReceivers = new Dictionary<int, IEffectTest<MyEffect>>(1);
    }

    class CharacterDamageReceiver : IEffectTest<MyEffect>
    {
        IDamageReceiver dmgReceiver;
        CharacterInfo character;

        public CharacterDamageReceiver() { }
        public CharacterDamageReceiver(CharacterInfo _character, IDamageReceiver receiver)
        {
            character = _character;
            SetReceiver(receiver);
        }

        public void SetReceiver(IDamageReceiver receiver)
        {
            dmgReceiver = receiver;
        }

        public void Set(MyEffect effect, GameObject target)
        {
            DamageEffect dmgEffect = effect as DamageEffect;
            if (dmgEffect == null)
                return;
            var originalDamage = dmgEffect.Damage;
            // With no target, the damage is applied unscaled.
            if (target != null)
            {
                var limb = target.GetComponent<CharacterLimb>();
                // A target without a CharacterLimb takes full damage, with a factor of 1.
                float percent = limb == null ? 1 : limb.PercentDamage;
                // The effect object is scaled only for this call and restored afterwards, so a
                // shared DamageEffect keeps its value; a limb with 0.5 turns 20 damage into 10.
                dmgEffect.Damage *= percent;

            }
            dmgEffect.SetDamage(dmgReceiver);
            dmgEffect.Damage = originalDamage;
        }
    }

    class CharacterPhysicsForceReceiver : IEffectTest<MyEffect>
    {
        public void Set(MyEffect effect, GameObject target)
        {
        }
    }
}
