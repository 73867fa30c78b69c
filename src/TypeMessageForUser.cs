/// <summary>
/// User message kinds: a plain message or a message with an icon.
/// </summary>
public enum TypeMessageForUser
{
    Message,
    MessageWithIcon
}
