/*
 * Forwards a named event to AppMetrica, ignoring null or empty names and doing nothing without an
 * AppMetrica instance.
 */
using ApplicationMetrica;
using UnityEngine;


static public class UserAnalytics
{
    static public void SendEvent(string nameEvent)
    {
        if (string.IsNullOrEmpty(nameEvent))
        {
            return;
        }
        if (AppMetrica.Instance != null)
        {
            AppMetrica.Instance.ReportEvent(nameEvent);
        }
    }
}
