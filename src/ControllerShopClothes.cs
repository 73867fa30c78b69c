/*
 * Sets up the clothes shop when the base class calls Init: shop type, a welcome prompt and status
 * labels, and registration as the clothes-shop building. Each text is Russian when StaticData.RUL
 * is true, otherwise English.
 */
using House;
using UnityEngine;
using UnityEngine.UI;

public sealed class ControllerShopClothes : ControllerShop<ShopClothCategory, ShopCloth>
{
    protected override void Init()
    {
        Type = ShopType.CLOTHES;
        
        WelcomeMessage = StaticData.RUL ? 
            "ВЫ ХОТИТЕ ЗАЙТИ В МАГАЗИН ОДЕЖДЫ?" :
            "DO YOU WANT TO ENTER CLOTHES SHOP?";
        
        // Four slots; only the first and third carry text, the other two stay empty strings.
        statusMessage = new[]
        {
            StaticData.RUL ? "Недоступно" : "Unavailable",
            string.Empty,
            StaticData.RUL ? "Куплено" : "Bought",
            string.Empty
        };
        
        ControllerEnterToBuilding.I.AddBuilding(ObjectType.CLOTHES_SHOP, this);
    }

    /// <summary>
    /// Casts both enums to int and forwards them to SelectItem with 0 as the third argument.
    /// </summary>
    public ShopCloth SelectModelWeaponByType(ClothesSubTypes subType, ClothKinds type)
    {
        return SelectItem((int)subType, (int)type, 0);
    }

}
