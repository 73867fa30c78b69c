/*
 * Sets up the weapon shop on Init with its type, a localized prompt and status labels, and
 * registers it as the weapon-shop building.
 */
using House;
using UnityEngine;

public sealed class ControllerShopWeapons : ControllerShop<ShopWeaponCategory, ShopWeapon>
{
    protected override void Init()
    {
        Type = ShopType.WEAPONS;
            
        WelcomeMessage = StaticData.RUL ? 
            "ВЫ ХОТИТЕ ЗАЙТИ В ОРУЖЕЙНУЮ?" : 
            "DO YOU WANT TO ENTER WEAPON SHOP?";
        
        // Same layout as the other shops, except that the third label reads Limit where they read
        // Bought.
        statusMessage = new[]
        {
            StaticData.RUL ? "Недоступно" : "Unavailable",
            string.Empty,
            StaticData.RUL ? "Лимит" : "Limit",
            string.Empty
        };

        ControllerEnterToBuilding.I.AddBuilding(ObjectType.WEAPON_SHOP, this);
    }

    /// <summary>
    /// Both enums are passed to SelectItem as ints, with 0 as the third argument.
    /// </summary>
    public ShopWeapon SelectModelWeaponByType(WeaponsSubTypes subType, WeaponsKinds type)
    {
        return SelectItem((int)subType, (int)type, 0);
    }
}
