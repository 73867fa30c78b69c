/// <summary>
/// Image switch modes. SpriteAndColor is 3, which equals Sprite 1 plus Color 2.
/// </summary>
public enum TypeSwitchImage
{
    None = 0,
    Sprite = 1,
    Color = 2,
    SpriteAndColor = 3
}
