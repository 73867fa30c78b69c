/// <summary>
/// A value with its bounds, such as health or armor, as handed to listeners.
/// </summary>
public struct ValueInfo
{
    public float Min;
    public float Max;
    public float Value;

    public void Set(ref ValueInfo other)
    {
        Min = other.Min;
        Max = other.Max;
        Value = other.Value;
    }
}
