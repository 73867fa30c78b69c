/*
 * Turns global game events into changes of the police wanted level held by the assigned
 * ControllerMiscPolice. Assigning Misc unsubscribes the handlers for the old controller and
 * subscribes them again for a non-null new one, and OnDestroy unsubscribes them. Every handler
 * reads or writes Misc, and through this setter they are subscribed only while one is set. Kills
 * and damage by the player raise the rating through UpdateRating, stealing an occupied police car
 * lifts the stars to at least two, and respawn, respraying or an anti-police bonus reset the stars
 * to zero.
 */
using System;
using UnityEngine;

public class EventsHandlerPolice : MonoBehaviour
{
	private ControllerMiscPolice misc;

	public ControllerMiscPolice Misc
	{
		get { return misc; }
		set
		{
			if(misc != null)
			{
				Active(false);
			}
			misc = value;
			if(value != null)
			{
				Active(true);
			}
		}
	}
	/// <summary>
	/// Holds the last instance to run Awake; OnDestroy does not clear it.
	/// </summary>
	public static EventsHandlerPolice I;

	[SerializeField]
	private AddRating addRating;

	/// <summary>
	/// DeathCharacter, Damage and StealPoliceVehicle gate the matching subscriptions in Active.
	/// </summary>
	[Serializable]
	private class AddRating
	{
		public bool DeathCharacter = true;
		public bool Damage = true;
		public bool CollisionPoliceVehicle = true;
		public bool DamagePoliceVehicle = true;
		[Tooltip("Только для ГГ")]
		public bool StealPoliceVehicle = true;
	}

	private void OnDestroy()
	{
		Active(false);
	}
	private void Awake()
	{
		I = this;
	}
	/// <summary>
	/// Removes every handler first, so repeated calls with true never leave a handler subscribed
	/// twice. With state true it then adds the handlers, adding the kill, damage and police-car
	/// ones only when their AddRating flag is set.
	/// </summary>
	public void Active(bool state)
	{
		Healther.GlobalDeath -= DiscreditPlayer;
		Healther.GlobalTakenDamage -= DamagedDiscreditPlayer;
		CarLife.GlobalTakenDamage -= DamagedDiscreditPlayerCarLife;
		PayAndSpray.SprayVehicle -= PlayerSprayValue;
		WalkLifeController.PlayerRespawn -= ResetRatingOnPlayerRespawn;
		BonusPickup.BonusPickup.PickUp -= SetZeroCarpetOnPickup;
		BonusesController.UseCopBonus -= SetZeroCarpet;
		Player.Info.GetCarControl.BeforeInVehicle -= SetDiscreditationForStealPliceCar;

		if (state)
		{
			if (addRating.DeathCharacter) Healther.GlobalDeath += DiscreditPlayer;
			if (addRating.Damage)
			{
				Healther.GlobalTakenDamage += DamagedDiscreditPlayer;
				CarLife.GlobalTakenDamage += DamagedDiscreditPlayerCarLife;
			}

			PayAndSpray.SprayVehicle += PlayerSprayValue;
			WalkLifeController.PlayerRespawn += ResetRatingOnPlayerRespawn;
			BonusPickup.BonusPickup.PickUp += SetZeroCarpetOnPickup;
			BonusesController.UseCopBonus += SetZeroCarpet;

			if (addRating.StealPoliceVehicle)
			{
				Player.Info.GetCarControl.BeforeInVehicle += SetDiscreditationForStealPliceCar;
			}
		}
	}
	/// <summary>
	/// Handles BeforeInVehicle of the player's car control. For a police ground vehicle with
	/// someone aboard other than the player, stars rise to 2: 0 or 1 becomes 2, while 2 or more is
	/// left as it is.
	/// </summary>
	private void SetDiscreditationForStealPliceCar(VehicleInfo info)
	{
		if (info == null || info.GO == null)
		{
			return;
		}
		GroundVehDetails d = info.DetailsVehicle as GroundVehDetails;
		if(d != null && d.Police && d.IsAnyPassenger() && !d.PlayerIsPassenger() && Misc.Stars < 2)
		{
			Misc.Stars = 2;
		}
	}

	/// <summary>
	/// Clears the stars and sets args.Callback only when there was something to clear; at zero
	/// stars Callback is left untouched. Unlike the pickup handler, it ignores args.Type.
	/// </summary>
	private void SetZeroCarpet(object sender, BonusPickup.BonusPickArgs args)
	{
		if (Misc.Stars > 0)
		{
			Misc.Stars = 0;
			args.Callback = true;
		}
	}
	private void SetZeroCarpetOnPickup(object sender, BonusPickup.BonusPickArgs args)
	{
		if (args.Type == BonusPickup.PickupType.Antipolice && Misc.Stars > 0)
		{
			Misc.Stars = 0;
			args.Callback = true;	
		}
	}
	/// <summary>
	/// Shared by the respawn and respray handlers.
	/// </summary>
	private void ResetWaitedPolice()
	{
		Misc.Stars = 0;
	}
	private void ResetRatingOnPlayerRespawn(object a, EventArgs b)
	{
		ResetWaitedPolice();
	}
	private void PlayerSprayValue(object a, EventArgs b)
	{
		ResetWaitedPolice();
	}
	/// <summary>
	/// Compares the owner's GameObject with the player's; a null owner is never the player.
	/// </summary>
	private bool IsPlayer(IOwner owner)
	{
		return owner != null && Player.Info.GO == owner.GameObj;
	}
	private bool IsCop(GameObject who)
	{
		NPC_HumanAI_Townspeople npc = who.GetComponent<NPC_HumanAI_Townspeople>();
		return npc != null && npc.IsCop;
	}
	private bool IsPoliceVehicle(GameObject who)
	{
		GroundVehDetails v = who.GetComponent<GroundVehDetails>();
		return v != null && v.Police;
	}
	private bool IsEmptyVehicle(VehicleDetails who)
	{
		return who != null && !(who.IsAnyPassenger());
	}

	/// <summary>
	/// A kill by the player counts as CopKill when the killed object's NPC component is flagged as
	/// a cop, and as SimpleKill otherwise. arg0 is cast to MonoBehaviour to reach that object.
	/// </summary>
	private void DiscreditPlayer(object arg0, DamageArgs e)
	{
		if(arg0 == null)
		{
			return;
		}
		if (IsPlayer(e.Owner))
		{
			EventIncreasePoliceRating ev = EventIncreasePoliceRating.None;
			if (IsCop((arg0 as MonoBehaviour).gameObject))
			{
				ev = EventIncreasePoliceRating.CopKill;
			}
			else
			{
				ev = EventIncreasePoliceRating.SimpleKill;
			}
			Misc.UpdateRating((int)ev);
		}
	}

	/// <summary>
	/// Damage from the player always calls UpdateRating: with CopFire when the victim is a cop, and
	/// with None otherwise.
	/// </summary>
	private void DamagedDiscreditPlayer(object arg0, DamageArgs e)
	{
		if (IsPlayer(e.Owner))
		{
			EventIncreasePoliceRating ev = EventIncreasePoliceRating.None;
			if (IsCop((arg0 as MonoBehaviour).gameObject))
			{
				ev = EventIncreasePoliceRating.CopFire;
			}
			Misc.UpdateRating((int)ev);
		}
	}

	/// <summary>
	/// Counts only occupied vehicles; IsEmptyVehicle returns false when there is no VehicleDetails,
	/// so such a vehicle counts as occupied. Police vehicles give CopFire, others None.
	/// </summary>
	private void DamagedDiscreditPlayerCarLife(object arg0, DamageArgs e)
	{
		if (IsPlayer(e.Owner) && !IsEmptyVehicle((arg0 as MonoBehaviour).gameObject.GetComponent<VehicleDetails>()))
		{
			EventIncreasePoliceRating ev = EventIncreasePoliceRating.None;
			if (IsPoliceVehicle((arg0 as MonoBehaviour).gameObject))
			{
				ev = EventIncreasePoliceRating.CopFire;
			}
			Misc.UpdateRating((int)ev);
		}
	}
}
