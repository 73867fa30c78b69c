// Stand-in for the Unity engine: MeshRenderer (draws the MeshFilter's mesh; nothing is drawn).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
