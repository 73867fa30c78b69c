/// <summary>
/// How an offer is shown: as an ad or as a review.
/// </summary>
public enum ShowTypeOffer
{
    Ad,
    Review
}
