/*
 * Keeps an object's health and armor; setting either one loads that value into the single shared
 * LifeArgs and raises Change with it.
 */
using System;
using UnityEngine;

/// <summary>
/// Health and armor kept on an object; setting either raises Change.
/// </summary>
public class Life : MonoBehaviour, ILife
{
    private ValueInfo health;
    private ValueInfo armor;
    /// <summary>
    /// Every Change gets this same args object, so a listener that keeps it will see it reset and
    /// refilled by the next set.
    /// </summary>
    private readonly LifeArgs args = new LifeArgs();

    public event EventHandler<LifeArgs> Change;

    public ValueInfo HealthPoints
    {
        get { return health; }
        set
        {
            health = value;
            args.Reset();
            args.SetHealth(ref health);
            OnChange();
        }
    }

    public ValueInfo ArmorPoints
    {
        get { return armor; }
        set
        {
            armor = value;
            args.Reset();
            args.SetArmor(ref armor);
            OnChange();
        }
    }

    /// <summary>
    /// Armor does not count here.
    /// </summary>
    public bool Lived { get { return health.Value > 0; } }

    private void OnChange()
    {
        if (Change != null)
            Change(this, args);
    }
}
