// Stand-in for the Unity engine: RuntimeAnimatorController (a placeholder asset: no states or parameters).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
