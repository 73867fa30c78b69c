// Stand-in for the in-app browser plugin: no page is shown. OpenURL marks the browser open; the
// bridge closes it at its next Update and reports onBrowserClosed, as when the user closes it.
using UnityEngine;

public static class InAppBrowser
{
    public class DisplayOptions
    {
        public bool displayURLAsPageTitle;
        public string backButtonText;
        public string barBackgroundColor;
        public string textColor;
        public bool shouldStickToPortrait;
    }

    private static bool s_Opened;

    public static void OpenURL(string URL, DisplayOptions displayOptions)
    {
        s_Opened = true;
    }

    public static void CloseBrowser()
    {
        if (!s_Opened) return;
        s_Opened = false;
        InAppBrowserBridge bridge = Object.FindObjectOfType<InAppBrowserBridge>();
        if (bridge != null) bridge.onBrowserClosed.Invoke();
    }

    public static bool IsInAppBrowserOpened()
    {
        return s_Opened;
    }
}
