namespace Advertising
{
    /// <summary>
    /// Kind of advert a cernel shows; NONE when no advert is current.
    /// </summary>
    public enum AdType
    {
        NONE,
        INTERSTITIAL,
        REWARDED_VIDEO
    }
}
