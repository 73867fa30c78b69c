/// <summary>
/// Default effect kinds, damage or force. Damage is the default value.
/// </summary>
public enum TypeDefaultEffect
{
    Damage,
    Force
}
