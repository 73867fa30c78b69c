/*
 * Fills a vehicle category from the car or motorcycle data that Category selects, then calls Init
 * on each model from last to first. Other category values skip the data step, but the models are
 * still initialized.
 */
using System;

[Serializable]
public class ShopVehicleCategory : TemplateCategory<ShopVehicle>
{		
	public int				Category;

	public override void Init()
	{
		switch ((CategoryVehicle) Category)
		{
			case CategoryVehicle.CAR:
				Init(StaticDataObjects.Cars.GetData(Category));
				break;
			
			case CategoryVehicle.MOTORCYCLE:
				Init(StaticDataObjects.Moto.GetData(Category));
				break;
		}
		
		int count = Models.Count;
		for (int i = count - 1; i >= 0; --i)
		{
			Models[i].Init();
		}
	}
}
