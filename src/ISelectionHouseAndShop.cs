/// <summary>
/// Supplies DataCategory entries and looks up a Model by category and model index.
/// </summary>
public interface ISelectionHouseAndShop
{
	DataCategory[] GetCategories();

	Model GetModel(int categoryIndex, int modelIndex);
}
