// Stand-in for the Unity engine: LiveObjects (not Unity API): whether a component takes part in the running world.
namespace UnityEngine
{
    internal static class LiveObjects
    {
        // Not destroyed, on an active object in a scene (prefab assets are never active in a scene).
        internal static bool IsLive(Component c)
        {
            return c != null && (object)c.gameObject != null && c.gameObject.activeInHierarchy;
        }
    }
}
