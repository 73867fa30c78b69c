// Ads, analytics and the promo browser: the objects that hold InitAdCernel (its ad backend a child),
// AdGenerator, ControllerAdBonus, PromoSDK with the browser's bridge, and AnalyticGameTime.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Scene 0 (ConsentObjects calls it with the scene's HandlerGDPR): the services kept for the
    /// whole run; PromoSDK keeps their root through scene loads.
    /// </summary>
    public static void AdObjects(Component gdpr)
    {
        GameObject services = new GameObject("Services");
        services.AddComponent<PromoSDK>();
        services.AddComponent<AnalyticGameTime>().LimitTimers = new float[] { 60, 300, 600 };
        new GameObject("InAppBrowserBridge").AddComponent<InAppBrowserBridge>().transform.SetParent(services.transform);
        AdCernel(services.transform, gdpr);
    }

    /// <summary>The city's ad objects; its InitAdCernel removes itself when the one of scene 0 is alive.</summary>
    static partial void CityAds()
    {
        AdCernel(null, null);
        AdComponent(new GameObject("AdGenerator"), "AdGenerator");
        AdComponent(new GameObject("ControllerAdBonus"), "ControllerAdBonus");
    }

    /// <summary>InitAdCernel with the Appodeal backend as its child; a null consent handler means consent is known.</summary>
    public static GameObject AdCernel(Transform parent, Component gdpr)
    {
        GameObject go = new GameObject("InitAdCernel");
        go.transform.SetParent(parent, false);
        AdField(AdComponent(go, "Advertising.InitAdCernel"), "gdpr", gdpr);
        GameObject backend = new GameObject("AppodealAdCernel");
        backend.transform.SetParent(go.transform, false);
        AdField(AdComponent(backend, "Advertising.AppodealAdCernel"), "m_Key", "appodeal-app-key");
        return go;
    }

    /// <summary>
    /// Adds the game's component of that name. The ad classes are named, not written as types: until
    /// the classes of other areas that they use are built, they are left out and nothing is added.
    /// </summary>
    static Component AdComponent(GameObject go, string type)
    {
        Type t = typeof(PromoSDK).Assembly.GetType(type);
        return t == null ? null : go.AddComponent(t);
    }

    /// <summary>Sets an inspector field that the component keeps private.</summary>
    static void AdField(Component target, string field, object value)
    {
        if (target != null) target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
