/*
 * Static helpers for mission scripts that check and give the player's weapons and ammo and
 * relocate the active player. ChangeActivePlayerAndPassenger uses the vehicle mode to choose
 * between two actions. It either moves only the object the player currently controls, or takes the
 * character out of its vehicle and respawns it at the target. ChangeActivePlayerAfterRagdoll does
 * the respawn. It deactivates the character, places it on the terrain at the target, resets camera
 * direction, weapon and velocity, and reactivates it.
 */
using UnityEngine;
using PrilaVan;


namespace Tutorial
{
	public class CharacterHelper 
	{
		public static void ForceWeaponInHands(WeaponsKinds weaponType) 
		{
			PlayerController.I.PlayerTarget.Inventory.Weapons.SetCurrentWeapon(weaponType);
		}
		
		public static bool IsPlayerHasConcreteWeapon(WeaponsSubTypes weaponsKinds)
		{
			PlayerWeaponControl control = PlayerController.I.ControlWeapon;
			GlobalWeapon weapon = control != null ? control.GetByType(weaponsKinds) : null;
			// False when the control or a weapon of that subtype is missing; otherwise whether
			// that weapon's kind is opened.
			return control != null && weapon != null ? control.HaveWeaponOpened((WeaponsKinds)weapon.TYPE) : false;
		}
		
		public static bool IsPlayerHasMinAmountAmmo(WeaponsSubTypes weaponsKinds,int minAmountCount, bool isCages= false)
		{
			// A negative minimum is clamped to zero, so the check passes whenever the weapon
			// exists.
			if(minAmountCount <0) minAmountCount =0;
			PlayerWeaponControl control = PlayerController.I.ControlWeapon;
			if(control ==null) return false;
			GlobalWeapon weapon = control.GetByType(weaponsKinds);
			if(weapon == null) return false;
			// With isCages set, full ammo cages are compared instead of rounds.
			if(isCages)
				return weapon.Ammo.CountFullAmmoCages >= minAmountCount;
			return weapon.Ammo.FullAmmo >= minAmountCount;
		}
		
		public static void AddFireArms(WeaponsKinds weaponType, int addAmountCounts, bool isCages = false)
		{
			// Only a zero amount returns early; negative amounts are passed on.
			if(addAmountCounts == 0) return ;
			PlayerWeaponControl control = PlayerController.I.ControlWeapon;
			if(control != null)control.AddWeaponAmmo(weaponType, addAmountCounts, isCages);
		}
		
		private static void PreparePlayerForPass()
		{
			Player.Info.GetCarControl.AAAAAAAAAAAAAAAAif();
			Player.Info.GetCarControl.AAAAAAAAAAAAAAAAAAAoi(null);
			if(Player.Info.MoveControl.IsFallState) Player.Info.MoveControl.SetFallState(CharacterFallState.None);
		}
		
		public static void ChangeActivePlayerAndPassenger(Transform player)
		{
			GetVehicleMode modePlayer = Player.Info.GetCarControl.Mode;
			if( modePlayer == GetVehicleMode.SeatProcess ||
					   modePlayer == GetVehicleMode.StandUpProcess ||
					   modePlayer ==GetVehicleMode.None )
			{	
					// With no vehicle action in progress but control on another object, a
					// motorcycle rider is forced off and respawned. Other vehicles fall through to
					// moving the controlled object.
					if(modePlayer == GetVehicleMode.None )
					{
						if(Player.Info.TF != Player.CurrentObjectPlayerControl)
						{
							VehicleInfo car = Player.Info.GetCarControl.AAAAAAAAAAAAAApo();
							if(car != null && car.VehicleType == CategoryVehicle.MOTORCYCLE)
							{
								Player.Info.GetCarControl.AAAAAAAAAAAAAAAAif(MotoVisualRemove.Force,true);
								PreparePlayerForPass();
								ChangeActivePlayerAfterRagdoll(player);
								return;
							}
						}
					}
					else if(modePlayer == GetVehicleMode.StandUpProcess)
					{
						PreparePlayerForPass();
						ChangeActivePlayerAfterRagdoll(player);
						return;
					}
					// If the player controls another object, that object is moved; otherwise the
					// character is respawned.
					if(Player.Info.TF != Player.CurrentObjectPlayerControl)
					{
						SetTransformPlayerByTransform(Player.CurrentObjectPlayerControl, player);
					}
					else
					{
						PreparePlayerForPass();
						ChangeActivePlayerAfterRagdoll(player);
					}
			}
			else
			{
				if(Player.Info.TF != Player.CurrentObjectPlayerControl)
				{
					SetTransformPlayerByTransform(Player.CurrentObjectPlayerControl, player);
				}
				else
				{
					PreparePlayerForPass();
					ChangeActivePlayerAfterRagdoll(player);
				}
			}
		}
		
		public static void ChangeActivePlayerAfterRagdoll(Transform player)
		{
			// A null target leaves the player untouched.
			if(player == null)return;
			PlayerController.I.PlayerTarget.gameObject.SetActive(false);
			SetTransformPlayerByTransform(PlayerController.I.PlayerTarget.transform, player);
			FreeLookCam.I.FreeLookTargetDirection(player);
			ForceWeaponInHands(WeaponsKinds.Fists);
			PlayerController.I.PlayerTarget.RB.velocity = Vector3.zero;
			PlayerController.I.PlayerTarget.gameObject.SetActive(true);
			
		}
		
		public static void SetTransformPlayerByTransform(Transform initialPlayer,Transform player)
		{
			if(initialPlayer == null ||player == null) return;	
			Vector3 temp = player.position;
			// The height is replaced by the terrain height sampled at the target, so the player
			// lands on the ground.
			temp.y  = ControllerTerrain.SampleHeight(ref temp);
			initialPlayer.position = temp;
			initialPlayer.rotation = player.rotation;
		}	
		
		public static void PrepareWeaponType(GameObject characterWithWeapon, WeaponsKinds weaponType, int spearDamage = 0)
		{
			CharacterInventory inventory = characterWithWeapon.GetComponentInChildren<CharacterInventory>(true);
			if(inventory != null)
			{
				inventory.Weapons.AddOrActivateWeapon(weaponType);
				inventory.Weapons.AddWeaponData(weaponType, false);
				inventory.Weapons.AddAmmo(weaponType, 0 , true);
				// Damage is overridden only when spearDamage is positive.
				if(spearDamage >0) inventory.Weapons.GetWeaponByFamilyInType(weaponType).Info.Damage = spearDamage;
				inventory.Weapons.SetCurrentWeapon(weaponType);
			}
		}
	}
}
