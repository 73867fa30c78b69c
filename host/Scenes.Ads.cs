// Ads, analytics and the promo browser: the objects that hold InitAdCernel (its ad backend a child),
// AdGenerator, ControllerAdBonus, PromoSDK with the browser's bridge, and AnalyticGameTime.
// The promo server is stubs/PromoServer (copied beside the host as PromoServer/), read through file://.
using System;
using System.IO;
using System.Reflection;
using Advertising;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Scene 0 (ConsentObjects calls it with the scene's HandlerGDPR): the services kept for the
    /// whole run; PromoSDK keeps their root through scene loads.
    /// </summary>
    public static void AdObjects(HandlerGDPR gdpr)
    {
        GameObject services = new GameObject("Services");
        PromoSDK promo = services.AddComponent<PromoSDK>();
        if (PromoServer) AdField(promo, "m_JsonUrlTag", new Uri(Path.Combine(AppContext.BaseDirectory, "PromoServer") + "/").AbsoluteUri);
        services.AddComponent<AnalyticGameTime>().LimitTimers = new float[] { 60, 300, 600 };
        new GameObject("InAppBrowserBridge").AddComponent<InAppBrowserBridge>().transform.SetParent(services.transform);
        AdCernel(services.transform, gdpr);
    }

    /// <summary>Set by the start (Program): PromoSDK asks the promo server's stand-in, not its own server.</summary>
    public static bool PromoServer;

    /// <summary>The city's ad objects; its InitAdCernel removes itself when the one of scene 0 is alive.</summary>
    static partial void CityAds()
    {
        AdCernel(null, null);
        new GameObject("AdGenerator").AddComponent<AdGenerator>();
        new GameObject("ControllerAdBonus").AddComponent<ControllerAdBonus>();
    }

    /// <summary>InitAdCernel with the Appodeal backend as its child; a null consent handler means consent is known.</summary>
    public static GameObject AdCernel(Transform parent, HandlerGDPR gdpr)
    {
        GameObject go = new GameObject("InitAdCernel");
        go.transform.SetParent(parent, false);
        AdField(go.AddComponent<InitAdCernel>(), "gdpr", gdpr);
        GameObject backend = new GameObject("AppodealAdCernel");
        backend.transform.SetParent(go.transform, false);
        AdField(backend.AddComponent<AppodealAdCernel>(), "m_Key", "appodeal-app-key");
        return go;
    }

    /// <summary>Sets an inspector field that the component keeps private.</summary>
    static void AdField(Component target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
