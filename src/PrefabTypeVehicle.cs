/// <summary>
/// Which vehicle prefab variant is meant: model, wrecked or game.
/// </summary>
public enum PrefabTypeVehicle
{
    Model,
    Wrecked,
    Game,
}
