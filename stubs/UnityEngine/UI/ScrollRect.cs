// Stand-in for the Unity engine: ScrollRect (plain: src only holds a reference to one).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
    }
}
