/// <summary>
/// Button sprite styles: red, green, neutral or unique. Red is the default.
/// </summary>
public enum TypeSpriteButton
{
    Red,
    Green,
    Neutral,
    Unique
}
