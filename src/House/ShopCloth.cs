/*
 * Makes a clothing item purchasable. GetStatus decides whether it can be bought, and Buy charges
 * only on CanBuy. InnerBuy then dresses the player, stores the cloth in the house and raises
 * BuyEvent with the item's subtype. Ownership comes from CheckCloth on the player's cloth control.
 */
using System;
using UnityEngine;

namespace House
{
	[Serializable]
	public class ShopCloth : ClothModel, IShopModel
	{
		public int PriceMoney;
		public int PriceGems;
		public CurrencyType CurrentCurrency;

		/// <summary>
		/// Static, so subscribers receive purchases from every ShopCloth instance.
		/// </summary>
		public static event Action<ClothesSubTypes> BuyEvent; 
		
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
		
		private void InnerBuy(CurrencyType Currency)
		{
			if ((int) Currency == 0)
			{
				PlayerController.I.ControlCurrency.Money -= PriceMoney;
			}
			
			if (Currency == CurrencyType.GEMS)
			{
				PlayerController.I.ControlCurrency.Gems -= PriceGems;
			}
			
			PlayerController.I.ControlCloth.SettingCloth(Kind);
			ControllerHouse.I.Clothes.AddItem(Kind);
			
			StaticDataObjects.Clothes.SubtypeByType(Kind, out ClothesSubTypes subType);
			BuyEvent?.Invoke(subType);

			UserAnalytics.SendEvent("CLOTH_SHOP:{ " + Kind + " for " + Currency + " }");
		}

		/// <summary>
		/// Checks run in order: an Available of 0 comes before ownership, and ownership before
		/// price. The test uses &gt;=, so 500 money against a price of 500 gives CanBuy. A currency
		/// that is neither 0 nor GEMS never gives CanBuy.
		/// </summary>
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
			return PlayerController.I.ControlCloth.CheckCloth(Kind);
		}
	}
}
