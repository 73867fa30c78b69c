/*
 * Kinds of bonus pickup. None is zero, so it is the default value.
 */
namespace BonusPickup
{
    public enum PickupType
    {
        None,
        Health,
        Armor,
        Antipolice,
        Gem
    }
}
