/// <summary>
/// Panel phases in declared order: appearing, widening, viewed, squeezing, hiding and waiting.
/// </summary>
public enum PanelState
{
    MOVE_APPEREANCE,
    WIDENING,
    VIEWED,
    SQUEEZE,
    MOVE_HIDING,
    WAIT,
}
