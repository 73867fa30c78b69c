/// <summary>
/// Members are implicitly 0 to 3, with None as the default.
/// </summary>
public enum CharacterFallState
{
    /// <summary>
    /// Состояние спокойствия
    /// </summary>
    None,
    /// <summary>
    /// Состояние падения на спину
    /// </summary>
    Fall,
    /// <summary>
    /// Лежим на спине
    /// </summary>
    FallBack,
    /// <summary>
    /// Вставание после падения
    /// </summary>
    GetUp,
}
