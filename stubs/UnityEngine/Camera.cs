// Stand-in for the Unity engine: Camera (settings kept; screen/world projection with real perspective math).
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private RenderTexture m_TargetTexture;
        [SerializeField] private OpaqueSortMode m_OpaqueSortMode = OpaqueSortMode.Default;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.isActiveAndEnabled) return cam;
                }
                return null;
            }
        }

        // Vertical field of view in degrees.
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        /// <summary>
        /// Only pixelWidth and pixelHeight read this texture here, since nothing is rendered; in
        /// Unity the camera draws its image into it.
        /// </summary>
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
        /// <summary>
        /// This value is only stored: nothing is rendered, so it has no effect here, unlike Unity,
        /// where it sets how opaque objects are sorted before drawing.
        /// </summary>
        public OpaqueSortMode opaqueSortMode { get { return m_OpaqueSortMode; } set { m_OpaqueSortMode = value; } }

        // The pixel size drawn into: the target texture if one is set, else the screen.
        public int pixelWidth { get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }
        public int pixelHeight { get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        // Screen x,y in pixels from the bottom-left; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight, halfWidth;
            if (m_Orthographic)
            {
                halfHeight = m_OrthographicSize;
                halfWidth = halfHeight * aspect;
            }
            else
            {
                halfHeight = local.z * TanHalfFov();
                halfWidth = halfHeight * aspect;
            }
            float ndcX = local.x / halfWidth;
            float ndcY = local.y / halfHeight;
            return new Vector3((ndcX + 1f) * 0.5f * pixelWidth, (ndcY + 1f) * 0.5f * pixelHeight, local.z);
        }

        // A ray from the near plane through the screen point (z of the point is ignored).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float ndcX = pixelWidth > 0 ? pos.x / pixelWidth * 2f - 1f : 0f;
            float ndcY = pixelHeight > 0 ? pos.y / pixelHeight * 2f - 1f : 0f;
            Quaternion rotation = transform.rotation;
            Vector3 origin, direction;
            if (m_Orthographic)
            {
                Vector3 local = new Vector3(ndcX * m_OrthographicSize * aspect, ndcY * m_OrthographicSize, m_NearClipPlane);
                origin = transform.position + rotation * local;
                direction = rotation * Vector3.forward;
            }
            else
            {
                float tan = TanHalfFov();
                Vector3 local = new Vector3(ndcX * tan * aspect, ndcY * tan, 1f);
                origin = transform.position + rotation * (local * m_NearClipPlane);
                direction = rotation * local.normalized;
            }
            return new Ray(origin, direction);
        }

        private float TanHalfFov()
        {
            return (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum OpaqueSortMode
    {
        Default = 0,
        FrontToBack = 1,
        NoDistanceSort = 2
    }
}
