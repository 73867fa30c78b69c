/*
 * Offer contract: its show type, offer kind, and a Show method whose force flag defaults to false.
 */
namespace UserMessages
{
    public interface IOffer
    {
        ShowTypeOffer ShowType { get; }
        TypeOffer Type { get; }
        bool Show(bool force = false);
    }
}
