// Stand-in for the Unity engine: Sprite (a placeholder picture one unit square).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        // A blank sprite, as Resources hands out for art it does not have.
        internal Sprite()
        {
        }

        // Local bounds: a 1x1 unit picture centred on its pivot.
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f)); } }
    }
}
