/*
 * Weapon selection contract: select by subtype or kind, check whether a subtype is held, and fill
 * an array of weapons; three events report selection and data changes.
 */
using System;
using UnityEngine;

public interface IChooseWeapon
{
	event Action ChangeCurrentWeapon;

	event Action<GlobalWeapon> ChangeWeaponData;

	event Action ChangeCurrentWeaponData;

	WeaponsKinds CurrentTypeWeapon { get; }

	GlobalWeapon CurrentWeapon { get; }

	WeaponsSubTypes CurrentSubTypeWeapon { get; }

	void SelectWeapon(WeaponsSubTypes subType);

	void SelectWeapon(WeaponsKinds kind);

	bool HasWeapon(WeaponsSubTypes subType);

	int GetWeapons(ref GlobalWeapon[] weapons);
}
