/*
 * Runs a cutscene setup. Start swaps the active player through the tutorial helper, gives the
 * player the M_2004, selects fists and hides all wrecks. One frame later a coroutine arms the
 * character behind m_Zed the same way. PrepareGun and DisableCops are public entry points that
 * later cutscene steps call to switch both characters to rifles and to clear the police stars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
	public class CutScene5_1 : MonoBehaviour
	{
		[SerializeField]
		private Transform PlayerPosition;
		[SerializeField]
		private IObjectForWaypoint m_Zed;
		[SerializeField]
		private SpawnerForWaypoint cutCar;

		private IEnumerator Zed()
		{
			// Defers the rest of the coroutine by one frame, so it runs after Start has returned.
			yield return null;
			CharacterInfo charController = m_Zed.Get().GetComponent<CharacterInfo>();
			// M_2004 is added and made current before fists, so it is already in the inventory
			// when PrepareGun later selects the rifle subtype.
			charController.Inventory.Weapons.AddOrActivateWeapon(WeaponsKinds.M_2004);
			charController.Inventory.Weapons.ActivateWeapon(WeaponsKinds.M_2004, false);
			charController.Inventory.Weapons.SetCurrentWeapon(WeaponsKinds.M_2004);
			charController.Inventory.Weapons.AddOrActivateWeapon(WeaponsKinds.Fists);
			charController.Inventory.Weapons.ActivateWeapon(WeaponsKinds.Fists, false);
			charController.Inventory.Weapons.SetCurrentWeapon(WeaponsKinds.Fists);
			charController.Inventory.Weapons.SetCurrentWeapon(WeaponsSubTypes.FISTS);
		}

		private void Start()
		{
			Tutorial.CharacterHelper.ChangeActivePlayerAndPassenger(PlayerPosition);
			StartCoroutine(Zed());
			PlayerController.I.ControlWeapon.AddWeaponData(WeaponsKinds.M_2004);
			PlayerController.I.ControlWeapon.SelectWeapon(WeaponsKinds.M_2004);
			PlayerController.I.ControlWeapon.SelectWeapon(WeaponsSubTypes.FISTS);
			WreckedVehiclesController.I.HideAllWrecks();
		}

		[Obfuscator.Attribute.DoNotRename]
		public void PrepareGun()
		{
			PlayerController.I.ControlWeapon.SelectWeapon(WeaponsSubTypes.RIFLE);
			CharacterInfo charInfo = m_Zed.Get().GetComponent<CharacterInfo>();
			charInfo.Inventory.Weapons.SetCurrentWeapon(WeaponsSubTypes.RIFLE);
		}

		[Obfuscator.Attribute.DoNotRename]
		public void DestroyCar()
		{
		}
		[Obfuscator.Attribute.DoNotRename]
		public void DisableCops()
		{
			// Only the current star count is cleared; the Max and Min star limits are left as they
			// were.
			ControllerMiscPolice.I.Stars = 0;
		}
	}
}
