/*
 * Store of a ShopType that gets shop models by category, id and add_ID, and turns a status into a
 * message.
 */
using System;

public interface IStore
{
	ShopType Type { get; }
	IShopModel GetShopModel(int category, int id, int add_ID);
	string StatusMessage(StatusModelShop status);
}
