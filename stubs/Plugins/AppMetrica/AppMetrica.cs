// Stand-in for the AppMetrica analytics SDK: nothing is sent; each reported event is written to
// Debug.Log.
using UnityEngine;

namespace ApplicationMetrica
{
    public class AppMetrica
    {
        public static AppMetrica Instance { get; } = new AppMetrica();

        public void ReportEvent(string message)
        {
            Debug.Log("AppMetrica event: " + message);
        }
    }
}
