/// <summary>
/// Prefab variant kinds: game, model or info. Game is the default.
/// </summary>
public enum TypePrefab
{
    Game,
    Model,
    Info
}
