// Stand-in for the Unity engine: TrailRenderer (no trail is kept, so Clear has nothing to remove).
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }
}
