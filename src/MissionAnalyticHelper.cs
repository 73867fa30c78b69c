/*
 * A static relay for teleport window changes: callers report through OnTeleportWindowChange, and
 * every subscribed analytic receives the state and action.
 */
using System;

public class MissionAnalyticHelper
{
    public static event Action<WindowState, UserAction> TeleportWindowChange;

    public static void OnTeleportWindowChange(WindowState state, UserAction action)
    {
        if (TeleportWindowChange != null)
        {
            TeleportWindowChange(state, action);
        }
    }

    public static void Reset()
    {
        // Drops every subscriber, including the analytics, which must call
        // ActiveTeleportWindowAnalytic(true) again to keep logging.
        TeleportWindowChange = null;
    }
}
