/// <summary>
/// Button kinds: accept, cancel, exit, error and abandoned. Accept is the default.
/// </summary>
public enum TypeButton
{
    Accept,
    Cancel,
    Exit,
    Error,
    Abandoned
}
