/*
 * Reports a ProjectileHitEffect type and whether visual effects are enabled.
 */
using System;

public interface IProjectileHitVisualEffect
{
	ProjectileHitEffect Type { get;}
	bool CanVisualEffects { get; }
}
