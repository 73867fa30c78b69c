/// <summary>
/// Содержит всевозможные категории для предметов из имеющихся магазинов которые использует локация 
/// </summary>
public interface ISelectionCategoryItems
{
	/// <summary>
	/// Returns all categories as one array.
	/// </summary>
	DataCategory[] GetCategories();
}
