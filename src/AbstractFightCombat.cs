using System;

/// <summary>
/// For gameplay response system
/// </summary>
public abstract class AbstractFightCombat
{
    /// <summary>
    /// Shared no-op delegates. The int ones use 1 for true and 0 for false, the same as
    /// TimerActionModule.CanAct.
    /// </summary>
    protected AbstractFightCombat() { }

    /// <summary>
    /// не делать
    /// </summary>
    protected static readonly Action empty = () => { };
    /// <summary>
    /// Истина
    /// </summary>
    protected static readonly Func<int> emptyTrue = () => 1;
    /// <summary>
    /// Ложь
    /// </summary>
    protected static readonly Func<int> emptyFalse = () => 0;
}
