/// <summary>
/// How a weapon's hit lands.
/// </summary>
public enum WeaponHitEffect
{
    Bullet,
    Rocket
}
