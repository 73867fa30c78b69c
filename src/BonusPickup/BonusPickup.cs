/*
 * Pickups are trigger zones that, when something enters them, first raise the static PickUp event
 * with their type and then apply their effect. Health and armor pickups tell BonusesController
 * whether the player's HP or armor is above 50, then remove themselves. Removal frees the spawn
 * point in BonusSpawner and sends the object away. Gem pickups remove themselves at once.
 */
using UnityEngine;
using System;

namespace BonusPickup
{
	public class BonusPickArgs : EventArgs
	{
		public PickupType Type;
		public bool Callback;
	}

	[RequireComponent(typeof(Collider))]
	public class BonusPickup : TriggerZone
	{
		int IDPos;

		[SerializeField]
		private PickupType type;

		public static event EventHandler<BonusPickArgs> PickUp = delegate(object sender, BonusPickArgs e) {};
		BonusPickArgs args = new BonusPickArgs();

		protected override void InitAwake ()
		{
			base.InitAwake ();
			Enter += OnEnter;
		}

		public void Set(int idPos)
		{
			IDPos = idPos;
		}

		void OnEnter()
		{
			args.Callback = false;
			args.Type = type;
			PickUp(this, args);

			switch(type)
			{
				case PickupType.Health:
					DoHealth();
					break;
				case PickupType.Armor:
					DoArmor();
					break;
				case PickupType.Antipolice:
					// Callback is read after the PickUp handlers have run, so an antipolice pickup
					// is removed only if a subscriber set it to true. Otherwise it stays in the
					// scene.
					DoAntipolice(args.Callback);
					break;
				case PickupType.Gem:
					DoGem();
					break;
			}
			args.Callback = false;
		}
	
		void Remove()
		{
			BonusSpawner.I.FreeSpawnPoint(IDPos);
			transform.SendObject();			
		}

		void DoHealth()
		{
			BonusesController.Instance.AddHealthFromBonus(Player.Info.LifeControl.HP > 50);
			Remove();
		}
		void DoArmor()
		{
			BonusesController.Instance.AddArmorFromBonus(Player.Info.LifeControl.ARMOR > 50);
			Remove();
		}

		void DoAntipolice(bool state)
		{
			if(state) Remove();
		}

		void DoGem()
		{
			Remove();
		}

	}
}
