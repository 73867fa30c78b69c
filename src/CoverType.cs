/// <summary>
/// Cover kinds: NONE, three TALL variants with L, R and B suffixes, and LOW.
/// </summary>
public enum CoverType
{
    NONE,
    TALL_L,
    TALL_R,
    TALL_B,
    LOW
}
