using System;

/// <summary>
/// The game panel's buttons (UIGamePanel) as events: the panel calls the button methods, the
/// hero, his weapons and the vehicles subscribe to the events. ButtonsCharControl: element 0 aims,
/// 1 gets in or out of a vehicle, 2 reloads, 3 jumps.
/// </summary>
public static class UserInterfaceCallback
{
    public static event Action<int, bool> ClickAttack;
    public static event Action ClickAim;
    public static event Action ClickButtonVeh;
    public static event Action ClickReload;
    public static event Action ClickJump;

    /// <summary>
    /// Both the press (true) and the release (false) go on, with the attack button's id.
    /// </summary>
    public static void buttonAttack(int pointer, bool state)
    {
        if (ClickAttack != null)
            ClickAttack(pointer, state);
    }

    public static void buttonCharAction0()
    {
        if (ClickAim != null)
            ClickAim();
    }

    public static void buttonCharAction1()
    {
        if (ClickButtonVeh != null)
            ClickButtonVeh();
    }

    public static void buttonCharAction2()
    {
        if (ClickReload != null)
            ClickReload();
    }

    public static void buttonJump()
    {
        if (ClickJump != null)
            ClickJump();
    }

    /// <summary>
    /// The vehicle's seat button: the same vehicle event, which gets the seated hero out.
    /// </summary>
    public static void buttonExitVehicle()
    {
        if (ClickButtonVeh != null)
            ClickButtonVeh();
    }
}
