/*
 * Hint message parameters with an extra ShowTime value; the constructor fixes the type as Hint.
 */
namespace UserMessages
{
    public class UserHintMessageControllerParams : UserMessageParams<UserMessageUIParams>
    {
        public float ShowTime;

        public UserHintMessageControllerParams()
        {
            m_Type = TypeUserMessage.Hint;
        }
    }
}
