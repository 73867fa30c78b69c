/// <summary>
/// Shop item status: unavailable, not buyable for the currency, bought, or buyable.
/// </summary>
public enum StatusModelShop
{
    Unavailable,
    NoCanBuyForCurrency,
    Bought,
    CanBuy
}
