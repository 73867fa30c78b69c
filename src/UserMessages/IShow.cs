/*
 * Contract for showing a user message of a given type, with a bool result.
 */
namespace UserMessages
{
    public interface IShow
    {
        bool Show(TypeUserMessage TypeMessage);
    }
}
