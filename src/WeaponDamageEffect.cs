using UnityEngine;

/// <summary>
/// Damage from a weapon's projectile.
/// </summary>
public class WeaponDamageEffect : DamageEffect
{
    public WeaponsKinds Weapon;
    public WeaponHitEffect HitEffect;

    public WeaponDamageEffect(WeaponsKinds weapon, WeaponHitEffect hitEffect, float damage)
    {
        Weapon = weapon;
        HitEffect = hitEffect;
        Damage = damage;
    }

    public WeaponDamageEffect Set(GameObject subject, IOwner owner)
    {
        Subject = subject;
        Owner = owner;
        return this;
    }
}
