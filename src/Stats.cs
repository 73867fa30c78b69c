/// <summary>
/// A stat as a name paired with a float value.
/// </summary>
public struct Stats
{
    public string Name;
    public float Value;
}
