/*
 * Registers itself in the static I, caches its Camera and transform, and switches its object off
 * so it stays hidden until a cutscene enables it.
 */
using UnityEngine;
namespace PrilaVan
{
    public class CutSceneCamera : MonoBehaviour
    {
        public static CutSceneCamera I;
        private Camera m_Camera;
        private Transform m_Transform;
        public Camera Camera { get { return m_Camera; } }
        public Transform TF { get { return m_Transform; } }
        private void Awake()
        {
            I = this;
            if(m_Camera == null)
            {
                m_Camera = GetComponent<Camera>();
            }
            m_Transform = transform;
            gameObject.SetActive(false);
        }
    }
}
