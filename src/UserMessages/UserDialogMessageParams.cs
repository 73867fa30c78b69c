/*
 * Dialog message parameters; the constructor fixes the type as Dialog.
 */
namespace UserMessages
{
    public class UserDialogMessageParams : UserMessageParams<UserMessageUIParams>
    {
        public UserDialogMessageParams()
        {
            m_Type = TypeUserMessage.Dialog;
        }
    }
}
