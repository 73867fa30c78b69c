// Stand-in for the in-app browser plugin: the scene object through which the browser reports back.
using System;
using UnityEngine;
using UnityEngine.Events;

public class InAppBrowserBridge : MonoBehaviour
{
    [Serializable]
    public class BrowserLoadingCallback : UnityEvent<string> { }

    [Serializable]
    public class BrowserLoadingWithErrorCallback : UnityEvent<string, string> { }

    /// <summary>
    /// This stub never raises the loading or back-button events, unlike the plugin, which raises
    /// them from its native browser.
    /// </summary>
    public BrowserLoadingCallback onBrowserFinishedLoading = new BrowserLoadingCallback();
    public BrowserLoadingWithErrorCallback onBrowserFinishedLoadingWithError = new BrowserLoadingWithErrorCallback();
    public UnityEvent onBrowserClosed = new UnityEvent();
    public UnityEvent onAndroidBackButtonPressed = new UnityEvent();

    private void Update()
    {
        if (InAppBrowser.IsInAppBrowserOpened()) InAppBrowser.CloseBrowser();
    }
}
