namespace Advertising
{
    /// <summary>
    /// Result of an advert given to the caller of a show.
    /// </summary>
    public enum AdStateResult
    {
        None,
        Finish,
        Skip,
        Error,
        NoShow,
        NoLoad
    }
}
