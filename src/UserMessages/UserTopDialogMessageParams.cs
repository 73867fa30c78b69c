/*
 * Top-dialog parameters share the dialog's UI parameter type; the constructor sets TopDialog.
 */
namespace UserMessages
{
    public class UserTopDialogMessageParams : UserMessageParams<UserMessageUIParams>
    {
        public UserTopDialogMessageParams()
        {
            m_Type = TypeUserMessage.TopDialog;
        }
    }
}
