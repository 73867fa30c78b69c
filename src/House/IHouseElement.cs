namespace House
{
    public interface IHouseElement 
    {
        string Name { get; }
        /// <summary>
        /// If this returns false anywhere, show the element in the list of new objects.
        /// </summary>
        bool IsAvailable { get; } //если где то вернется false то отображать в списке новых объектов
        string StatusMessage(StatusModelHouse status);
        IHouseModel GetHouseModel(int category, int id, int add_ID);
        HouseElementType GetHouseType();
    }
}
