/// <summary>
/// States of a spawn point, kept as a byte in VehicleSpawnData.isActive: INACTIVE while the player
/// is out of range (the zero default), ACTIVE once the player has come within range.
/// </summary>
public static class ObjectExistance
{
    public const byte INACTIVE = 0;
    public const byte ACTIVE = 1;
}
