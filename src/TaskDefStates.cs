/// <summary>
/// Task states: NONE by default, then start, complete, cancel, fail and abandoned.
/// </summary>
public enum TaskDefStates
{
    NONE,
    START,
    COMPLETE,
    CANCEL,
    FAIL,
    ABANDONED
}
