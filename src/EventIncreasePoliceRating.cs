/// <summary>
/// Explicit weights per event: None 0, SimpleFire 1, SimpleKill 5, CopFire 50, CopKill 100.
/// </summary>
public enum EventIncreasePoliceRating
{
    None,
    SimpleKill = 5,
    SimpleFire = 1,
    CopKill = 100,
    CopFire = 50
}
