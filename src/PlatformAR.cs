/// <summary>
/// Aspect ratio choices, 16:9 and 4:3, plus AR0. AR16_9 is the default.
/// </summary>
public enum PlatformAR
{
    AR16_9,
    AR4_3,
    AR0,
}
