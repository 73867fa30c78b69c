/// <summary>
/// Trigger zone entry kinds: player, player vehicle, either of them, or Unique.
/// </summary>
public enum TypeEnterTriggerZone
{
    Player,
    PlayerVehicle,
    PlayerOrPlayerVehicle,
    Unique,
}
