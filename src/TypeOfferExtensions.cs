/// <summary>
/// The offers are kept by the integer value of their TypeOffer.
/// </summary>
public static class TypeOfferExtensions
{
    public static int ToInt32(this TypeOffer type)
    {
        return (int)type;
    }
}
