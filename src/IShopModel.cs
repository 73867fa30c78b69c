/// <summary>
/// Модель покупки для окна покупки
/// </summary>
public interface IShopModel
{
	/// <summary>
	/// Price, status and purchase each take the currency to use.
	/// </summary>
	CurrencyType GetCurrency();
	Model GetModel { get; }
	bool Buy(CurrencyType Currency);
	StatusModelShop GetStatus(CurrencyType Currency);
	bool IsBought();
	int GetPrice(CurrencyType Currency);
}
