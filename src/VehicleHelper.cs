/// <summary>
/// класс машины и машины мото
/// </summary>
public class VehicleHelper
{
    /// <summary>
    /// Passes 0 as the first argument to CheckID, with the kind's numeric value; null info gives
    /// false.
    /// </summary>
    public static bool IsCar(VehicleInfo vehicleInfo, CarsKinds index)
    {
        return vehicleInfo != null && vehicleInfo.CheckID(0, (int)index);
    }
    /// <summary>
    /// Like IsCar, but passes 1 for moto kinds.
    /// </summary>
    public static bool IsMoto(VehicleInfo vehicleInfo, MotoKinds index)
    {
        return vehicleInfo != null && vehicleInfo.CheckID(1, (int)index);
    }
}
