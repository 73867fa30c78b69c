namespace Advertising
{
    /// <summary>
    /// Step of the current advert: None, then Begin when shown, End when it ends, Closed once its
    /// result is handed on.
    /// </summary>
    public enum StateAdvert
    {
        None,
        Begin,
        End,
        Closed
    }
}
