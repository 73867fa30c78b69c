using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
	/// <summary>
	/// Cutscene setup that places the player and arms both the player and the ally m_Zed with
	/// M_2004 and fists.
	/// </summary>
	public class CutScene5_1 : MonoBehaviour
	{
		[SerializeField]
		private Transform PlayerPosition;
		[SerializeField]
		private IObjectForWaypoint m_Zed;
		[SerializeField]
		private SpawnerForWaypoint cutCar;

		/// <summary>
		/// Runs one frame after Start, so the ally is armed after the player's own setup in Start
		/// has finished.
		/// </summary>
		private IEnumerator Zed()
		{
			yield return null;
			CharacterInfo charController = m_Zed.Get().GetComponent<CharacterInfo>();
			charController.Inventory.Weapons.AddWeaponToInventory(WeaponsKinds.M_2004);
			charController.Inventory.Weapons.ChangeStatusWeapon(WeaponsKinds.M_2004, false);
			charController.Inventory.Weapons.ForceWeaponToHand(WeaponsKinds.M_2004, 1, true);
			charController.Inventory.Weapons.AddWeaponToInventory(WeaponsKinds.Fists);
			charController.Inventory.Weapons.ChangeStatusWeapon(WeaponsKinds.Fists, false);
			charController.Inventory.Weapons.ForceWeaponToHand(WeaponsKinds.Fists, 1, true);
			// Fists are forced last, so the M_2004 stays holstered until PrepareGun switches to
			// the rifle subtype.
			charController.Inventory.Weapons.ForceWeaponToHand(WeaponsSubTypes.FISTS);
		}

		private void Start()
		{
			Tutorial.CharacterHelper.ChangeActivePlayerAndPassenger(PlayerPosition);
			StartCoroutine(Zed());
			PlayerController.I.ControlWeapon.AddWeaponToInventory(WeaponsKinds.M_2004);
			PlayerController.I.ControlWeapon.ForceWeaponToHand(WeaponsKinds.M_2004, 0);
			PlayerController.I.ControlWeapon.ForceWeaponToHand(WeaponsSubTypes.FISTS);
			WreckedVehiclesController.I.DisableAll();
		}

		[Obfuscator.Attribute.DoNotRename]
		public void PrepareGun()
		{
			// This relies on the M_2004 added in Start and Zed(); both characters switch by
			// subtype, not by kind.
			PlayerController.I.ControlWeapon.ForceWeaponToHand(WeaponsSubTypes.RIFLE);
			CharacterInfo charInfo = m_Zed.Get().GetComponent<CharacterInfo>();
			charInfo.Inventory.Weapons.ForceWeaponToHand(WeaponsSubTypes.RIFLE);
		}

		[Obfuscator.Attribute.DoNotRename]
		public void DestroyCar()
		{
		}
		[Obfuscator.Attribute.DoNotRename]
		public void DisableCops()
		{
			// Only the wanted level is cleared; police controllers and star limits are left as
			// they are.
			ControllerMiscPolice.I.Stars = 0;
		}
	}
}
