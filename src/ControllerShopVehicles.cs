/*
 * Runs the vehicle shop. Awake publishes this instance through the static I, and Init sets the
 * prompts and registers the building. Buy hands a paid-for vehicle to the player by seating them
 * in it. ShopVehicle.Buy reaches this class through I, so Awake must run before any purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class ControllerShopVehicles : ControllerShop<ShopVehicleCategory, ShopVehicle>
{
    public InteractiveVehicleStore InteractiveCarsStore;    
    
    /// <summary>
    /// Single shared instance, assigned in Awake; a later Awake replaces it.
    /// </summary>
    public static ControllerShopVehicles I;

    #region UNITY

    private void Awake()
    {
        I = this;
    }

    #endregion


    /// <summary>
    /// Returns false and changes nothing when the store has no reserved place for this zone and id,
    /// or when that object has no VehicleInfo component. Otherwise it seats the player in the
    /// vehicle, hides the shop UI and returns true.
    /// </summary>
    public bool Buy(int IDZone, IdentifierClass id)
    {
        GameObject find = InteractiveCarsStore.GetReservedPlace(IDZone, id);
        if (find == null)
        {
            return false;
        }

        VehicleInfo info = find.GetComponent<VehicleInfo>();
        if (info == null)
        {
            return false;
        }
        
        PlayerController.I.VehicleControl.SitInVehicle(info);
        UI.Active(false);
        
        return true;
    }

    protected override void Init()
    {
        Type = ShopType.CARS;
        
        WelcomeMessage = StaticData.RUL ? 
            "ВЫ ХОТИТЕ ЗАЙТИ В АВТОМАГАЗИН?" : 
            "DO YOU WANT TO ENTER CARS SHOP?";
        
        statusMessage = new[]
        {
            StaticData.RUL ? "Недоступно" : "Unavailable",
            string.Empty,
            StaticData.RUL ? "Куплено" : "Bought",
            string.Empty
        };

        ControllerEnterToBuilding.I.AddBuilding(ObjectType.CARS_SHOP, this);
    }
}
