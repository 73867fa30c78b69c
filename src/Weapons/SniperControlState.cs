/*
 * Sniper control states: off, on or aiming. Off is zero, so it is the default.
 */
namespace Weapons
{
    public enum SniperControlState
    {
        Off,
        On,
        Aim
    }
}
