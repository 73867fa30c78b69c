/// <summary>
/// Holds a single public integer field and has no behavior of its own.
/// </summary>
public class BBBB
{
    public int K;
}
