/// <summary>
/// Состояние рэкета
/// </summary>
public enum CharacterFightState
{
    /// <summary>
    /// This is the only member, so every value named here is Fight, which is 0.
    /// </summary>
    Fight,
}
