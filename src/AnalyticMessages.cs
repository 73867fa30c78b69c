/*
 * Sends an analytics event recording that the user opened a named building.
 */
using UnityEngine;

public class AnalyticMessages
{
    public static void AnalyticsOpenBuilding(string name)
    {
        UserAnalytics.SendEvent("USER_ACTION_EVENTS:{ Open " + name + "} ");
    }
}
