/// <summary>
/// Shared character constants: layer indices, a three-entry speed table, and its squares (0.5² =
/// 0.25) as idle, walk and run values.
/// </summary>
public class CommonCharacterInfo
{
    public const int UpLayer = 1;
    public const int DownLayer = 0;
    public static readonly float[] Speed = new float[] { 0f, (0.5f), 1f };
    public const float IdleSqr = 0f;
    public const float WalkSqr = 0.25f;
    public const float RunSqr = 1f;
}
