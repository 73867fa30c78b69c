/*
 * Event data for a life change: each setter stores a value and raises its flag, and Reset clears
 * both flags but keeps the stored values.
 */
using System;
public class LifeArgs : EventArgs
{
    public bool ChangeHealth, ChangeArmor;
    public ValueInfo Health, Armor;

    public void SetHealth(ref ValueInfo health)
    {
        Health = health;
        ChangeHealth = true;
    }

    public void SetArmor(ref ValueInfo armor)
    {
        Armor = armor;
        ChangeArmor = true;
    }

    public void Reset()
    {
        ChangeHealth = ChangeArmor = false;
    }
}
