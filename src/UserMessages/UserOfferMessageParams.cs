/*
 * Offer message parameters with offer-specific UI parameters; the constructor sets Offer.
 */
namespace UserMessages
{
    public class UserOfferMessageParams : UserMessageParams<UserOfferMessageUIParams>
    {
        public UserOfferMessageParams()
        {
            m_Type = TypeUserMessage.Offer;
        }
    }
}
