/*
 * Holds integer input values for combat actions, and is serializable so it can be stored with
 * Unity objects. Reset sets them back to zero.
 */
using System;
using UnityEngine;

/// <summary>
/// this is for input
/// </summary>
[Serializable]
public class InputCharacterCombat
{
    public int Attack;
    public int Reload;
    public int Aim;
    public int ReturnInBackWeapon;
    public int PickUpWeapon;
    public int CombatNotAim;
    public int CombatAim;
    public int ChangeWeapon;
    public int BreakAction;
    public int InstantAction;

    public void Reset(bool test = false)
    {
        // Chained assignments across these three statements zero all ten fields.
        Attack = Reload = Aim = ReturnInBackWeapon = PickUpWeapon = 0;
        CombatNotAim = CombatAim = ChangeWeapon = 0;
        BreakAction = InstantAction = 0;
    }
}
