/// <summary>
/// Ten weapon subtypes, from melee and firearms to grenades, launchers, fists and special.
/// </summary>
public enum WeaponsSubTypes
{
    MELEE,
    SUBMACHINE,
    PISTOL,
    SHOTGUN,
    RIFLE,
    SNIPER,
    GRENADE,
    LAUNCHER,
    FISTS,
    SPECIAL
}
