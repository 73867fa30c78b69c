/*
 * Damage receiver extending IDamageMisc: takes IncomeDamageInfo, exposes CanDamage, raises
 * TakenDamage with DamageArgs.
 */
using System;

public interface IDamageReceiver2 : IDamageMisc
{
	event EventHandler<DamageArgs> TakenDamage;

	bool CanDamage { get; }

	void TakeDamage(IncomeDamageInfo info);
}
