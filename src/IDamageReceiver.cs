/*
 * Damage target that reports CanDamage and takes damage with an armor-ignore flag, a source
 * GameObject and an owner.
 */
using UnityEngine;

public interface IDamageReceiver
{
	bool CanDamage { get;}
	void SetDamage(float dmg, bool ignoreArmor, GameObject source, IOwner owner);
}
