/*
 * Contract for a house model: its Model, selection and can-select checks, status, and use state.
 */
namespace House
{
    public interface IHouseModel 
    {
        Model GetModel { get; }
        bool Select(bool state);
        bool CanSelect(bool state);
        StatusModelHouse GetStatus();
        bool IsUsed();
    }
}
