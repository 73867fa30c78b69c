/*
 * User message kinds: none, dialog, hint, offer or top dialog. None is the default.
 */
namespace UserMessages
{
    public enum TypeUserMessage
    {
        None,
        Dialog,
        Hint,
        Offer,
        TopDialog
    }
}
