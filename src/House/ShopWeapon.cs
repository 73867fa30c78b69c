/*
 * Makes a weapon skin purchasable. Buy charges only when GetStatus returns CanBuy. InnerBuy then
 * grants ammo, unlocks the skin identified by Kind and ADD_ID, stores it in the house and raises
 * the static BuyEvent. The ammo grant is doubled for a first purchase.
 */
using System;
using UnityEngine;

namespace House
{
	[Serializable]
	public class ShopWeapon : WeaponModel, IShopModel
	{
		public int AddCountAmmo;
		public int PriceMoney;
		public int PriceGems;
		public CurrencyType CurrentCurrency;

		public static event Action<WeaponsSubTypes, WeaponsKinds> BuyEvent; 
		
		public CurrencyType GetCurrency() { return CurrentCurrency; }	
		/// <summary>
		/// A currency value of 0 gives the money price; any other value gives the gem price.
		/// </summary>
		public int GetPrice(CurrencyType Currency) { return (int)Currency == 0 ? PriceMoney : PriceGems; }

		public bool Buy(CurrencyType Currency)
		{
			if (GetStatus(Currency) == StatusModelShop.CanBuy)
			{
				InnerBuy(Currency);
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// The else-if means a single purchase deducts at most one currency.
		/// </summary>
		private void InnerBuy(CurrencyType Currency)
		{
			if ((int) Currency == 0)
			{
				PlayerController.I.ControlCurrency.Money -= PriceMoney;
			}
			else if (Currency == CurrencyType.GEMS)
			{
				PlayerController.I.ControlCurrency.Gems -= PriceGems;
			}

			// This is read before AddSkinWeapon, so it shows the state before this purchase. With
			// AddCountAmmo 30, a variant that is not yet opened gets 60 ammo, and an opened one
			// gets 30. Through Buy, an ADD_ID above 0 only arrives here when IsBought was false,
			// so that path gets the doubled amount.
			bool active = PlayerController.I.ControlWeapon.HaveWeaponOpened(Kind, ADD_ID);
            int koef = (active) ? 1 : 2;
			PlayerController.I.ControlWeapon.AddAmmo(Kind, AddCountAmmo * koef);

			PlayerController.I.ControlWeapon.AddSkinWeapon(Kind, ADD_ID);
			ControllerHouse.I.Weapons.AddItem(Kind, ADD_ID);
			
			StaticDataObjects.Weapons.SubtypeByType(Kind, out WeaponsSubTypes subType);
			BuyEvent?.Invoke(subType, Kind);

			// Analytics are sent only when the variant was not opened before this purchase.
			if (!active)
			{
				UserAnalytics.SendEvent("WEAPON_SHOP:{ " + Kind + "(" + ADD_ID + ") for " + Currency + " }");
			}
		}

		public StatusModelShop GetStatus(CurrencyType Currency)
		{
			if (Available == 0)
			{
				return StatusModelShop.Unavailable;
			}

			if (IsBought())
			{
				return StatusModelShop.Bought;
			}

			if ((int) Currency == 0)
			{
				return PlayerController.I.ControlCurrency.Money >= PriceMoney ? 
					StatusModelShop.CanBuy : 
					StatusModelShop.NoCanBuyForCurrency;
			}
			
			if (Currency == CurrencyType.GEMS)
			{
				return PlayerController.I.ControlCurrency.Gems >= PriceGems ? 
					StatusModelShop.CanBuy : 
					StatusModelShop.NoCanBuyForCurrency;
			}

			return StatusModelShop.NoCanBuyForCurrency;
		}
		
		public bool IsBought()
		{
			PlayerWeaponControl controller = PlayerController.I.ControlWeapon;
			// An ADD_ID above 0 checks that exact variant; otherwise the overload that takes only
			// Kind decides.
			return (ADD_ID > 0) ? 
				controller.HaveWeaponOpened(Kind, ADD_ID) : 
				controller.HaveWeaponOpened(Kind);
		}
	}
}
