/// <summary>
/// Holds a single Model as the data for an items window.
/// </summary>
public class UIDataItemsWindow
{
    public Model Item;
}
