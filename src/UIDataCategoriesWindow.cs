/// <summary>
/// Holds an array of DataCategory records as the data for a categories window.
/// </summary>
public class UIDataCategoriesWindow
{
    public DataCategory[] Categories;
}
