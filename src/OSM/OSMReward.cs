/*
 * Holds rewards as name-to-amount pairs. Get credits only "money" and "gems" to the player's
 * currency, and keys such as "ammo_m16" add nothing there. AddReward throws on a duplicate name.
 */
using System.Collections.Generic;

namespace OSM {
	public class OSMReward{
		public Dictionary<string, int> Rewards;

		public OSMReward()
		{
			Rewards = new Dictionary<string, int>();
		}

		public void Get()
		{
			foreach(string reward in Rewards.Keys)
			{
				switch(reward)
				{
				case "money": 
					PlayerController.I.ControlCurrency.Money += Rewards[reward]; 
					break;
				case "gems":
					PlayerController.I.ControlCurrency.Gems += Rewards[reward]; 
					break;
				case "weapon_":
					break;
				case "car_":
					break;
				}
			}
		}

		public void AddReward(string name, int val)
		{
			Rewards.Add(name, val);
		}
	}
}
