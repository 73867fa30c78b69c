// Stand-in for the Unity engine: Canvas (plain; keeps its world camera).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private Camera m_WorldCamera;

        public Camera worldCamera { get { return m_WorldCamera; } set { m_WorldCamera = value; } }
    }
}
