/// <summary>
/// Stand is 0, so an unset move state means standing.
/// </summary>
public enum CharacterMoveState
{
    /// <summary>
    /// Обычное положение когда никакие кнопки на присед не нажаты
    /// </summary>
    Stand,
    /// <summary>
    /// Положение присед
    /// </summary>
    Crouch,
}
