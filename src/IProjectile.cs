/*
 * Projectile set up with position, direction and ProjectileData by ref; it can be parented,
 * updated manually, activated and reset, and it reports its ProjectileType.
 */
using System;
using UnityEngine;

public interface IProjectile
{
	void Set(ref Vector3 pos, ref Vector3 dir, ref ProjectileData data);
	void SetParent(Transform par);
	void ManualUpdate();
	void PreUpdate();
	void Activation(bool status);
	void Reset();
	
	ProjectileType Type { get;}
}
