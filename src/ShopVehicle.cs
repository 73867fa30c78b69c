/*
 * Makes a vehicle purchasable. GetStatus checks availability and funds. Buy pays through InnerBuy
 * and then asks ControllerShopVehicles to place the vehicle and seat the player. IsBought always
 * returns false, so the Bought status never appears and the same vehicle can be bought again.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopVehicle : VehicleModel, IShopModel
{
	public int		 	PriceMoney;
	public int			PriceGems;
	public CurrencyType CurrentCurrency;

	/// <summary>
	/// Static and without arguments, so subscribers learn only that some vehicle was bought.
	/// </summary>
	public static event Action BuyEvent;
		
	public CurrencyType GetCurrency() { return CurrentCurrency; }	
	public int GetPrice(CurrencyType Currency) { return (int)Currency == 0 ? PriceMoney : PriceGems; }
	
	public bool Buy(CurrencyType Currency)
	{
		if (GetStatus(Currency) == StatusModelShop.CanBuy)
		{
			InnerBuy(Currency);
			// Currency is deducted and the event is raised before this call. The returned value
			// reflects only whether placement and seating succeeded. Zone 1 is passed, with this
			// model as the identifier.
			return ControllerShopVehicles.I.Buy(1, this);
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
		
		BuyEvent?.Invoke();

		UserAnalytics.SendEvent("VEHICLE_SHOP:{ " + GetNameForAnalytics(Category, ID) + " for " + Currency + " }");
	}

	/// <summary>
	/// Reads Category and ID as a car or motorcycle enum name; any other category gives an empty
	/// string.
	/// </summary>
	private string GetNameForAnalytics(int cat, int type)
	{
		switch ((CategoryVehicle) cat)
		{
			case CategoryVehicle.CAR:
				return ((CarsKinds) type).ToString();
			
			case CategoryVehicle.MOTORCYCLE:
				return ((MotoKinds) type).ToString();
			
			default:
				return string.Empty;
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
			return PlayerController.I.ControlCurrency.Money >= PriceMoney ? StatusModelShop.CanBuy : StatusModelShop.NoCanBuyForCurrency;
		}
			
		if (Currency == CurrencyType.GEMS)
		{
			return PlayerController.I.ControlCurrency.Gems >= PriceGems ? StatusModelShop.CanBuy : StatusModelShop.NoCanBuyForCurrency;
		}

		return StatusModelShop.NoCanBuyForCurrency;
	}
	
	/// <summary>
	/// Constant false: vehicles never report ownership.
	/// </summary>
	public bool IsBought()
	{
		return false;
	}
}
