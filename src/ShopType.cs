/// <summary>
/// Shop sections. LAST equals 4, the number of sections before it.
/// </summary>
public enum ShopType
{
    WEAPONS,
    CLOTHES,
    CARS,
    GEMS,
    LAST
}
