using System;                                   // EventArgs

// параметры извещения диспетчера: 0 - компонент "свободен", 1 - компонент "занят"
public class ActiveEventArgs : EventArgs
{
    /// <summary>
    /// Only 0 and 1 are sent; no other value is checked or rejected.
    /// </summary>
    public int Status;
}
