/*
 * Runs a mission that requires a sniper rifle. Start checks whether the player already has a
 * sniper with at least 10 ammo; if not, it shows a tooltip and listens for shop purchases. Buying
 * a sniper sets buyWeapon, which waypoints poll through CheckBuyWeapon, and raises the static
 * BuyWeapon event. The current waypoint is checked when the player enters a vehicle and, on a
 * timer, against the player's position. Completion, failure or player death unsubscribes the
 * handlers and destroys this object.
 */
using System;
using UnityEngine;

namespace PrilaVan
{
	public class GetRiffleMission : IMission
	{
		public static event Action BuyWeapon;

		private bool buyWeapon;

		private DestinationData playerDestination = new DestinationData();

		private void Start()
		{
			// Keeps Update idle until ProcessingEvents finishes and clears this flag.
			IsMissionEnd = true;
			buyWeapon = Tutorial.CharacterHelper.IsPlayerHasMinAmountAmmo(WeaponsSubTypes.SNIPER, 10, false);
			ProcessingEvents();
			if (!buyWeapon)
			{
				House.ShopWeapon.BuyEvent += WeaponBuy;
			}
		}
		protected void ProcessingEvents()
		{
			base.EndInit();
			PlayerController.I.VehicleControl.InVeh += MissionCheckpointCar;
			OnCompleteMission += EndOfMission;
			// Any failure, including player death through MissionFailedPlayerDead, ends in
			// EndOfMission(false) through this handler.
			OnMissionFailed += (GameObject o) => { EndOfMission(false); };
			PlayerController.I.ControlHealth.Healther.OnDeath += MissionFailedPlayerDead;
			if(!buyWeapon)
			{
				TooltipShow(true, StaticData.RUL ? "Купи снайперскую винтовку" : "Buy Sniper Riffle!");
			}
			IsMissionEnd = false;
		}
		private void MissionFailedPlayerDead(GameObject go)
		{
			OnMissionFailed(go);
		}
		[Obfuscator.Attribute.DoNotRename]
		public bool CheckBuyWeapon()
		{
			return buyWeapon;
		}
		private void WeaponBuy(WeaponsSubTypes subType, WeaponsKinds kind)
		{
			// Purchases of other subtypes are ignored. The first sniper purchase unsubscribes, so
			// BuyWeapon is raised at most once.
			if (subType == WeaponsSubTypes.SNIPER)
			{
				House.ShopWeapon.BuyEvent -= WeaponBuy;
				buyWeapon = true;
				if (BuyWeapon != null)
				{
					BuyWeapon();
				}
			}
		}
		private void ClearEvents()
		{
			PlayerController.I.ControlHealth.Healther.OnDeath -= MissionFailedPlayerDead;
			PlayerController.I.VehicleControl.InVeh -= MissionCheckpointCar;
			ResetLocalWaypoint();
			TooltipShow(false);
		}
		protected void EndOfMission(bool completed)
		{
			IsMissionEnd = true;
			ClearEvents();
			Destroy(gameObject);
		}

		private void MissionCheckpointCar(VehicleInfo vehicle)
		{
			SimpleWaypoint point = GetCurrentTask();
			if (point != null)
			{
				// Vehicle entry is checked at once, without waiting for the timer.
				point.Check(new GetInData(vehicle));
			}
		}

		private void Update()
		{
			if(IsMissionEnd)
			{
				return;
			}
			if(m_CheckTimer.UpdateAndCheckEnd())
			{
				SimpleWaypoint point = GetCurrentTask();
				if(point != null)
				{
					point.Check(playerDestination.SetPosition(PlayerController.I.PlayerTarget.TF.position));
				}
				m_CheckTimer.Reset();
			}
		}
	}
}
