// Replacement for ProtectCameraFromWallClip of the camera rig in UnityStandardAssets.Cameras that
// FreeLookCam imports (outside code, not on a package registry): a small working stand-in written
// from its callers. On the camera rig: after the rig has placed the camera behind its pivot, it
// pulls the camera in front of the first solid collider between the pivot and the camera, never
// nearer to the pivot than closestDistance. Colliders tagged "Player" (the hero) and triggers are
// seen through.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class ProtectCameraFromWallClip : MonoBehaviour
    {
        public float closestDistance = 0.5f;
        private const float Margin = 0.1f;
        private const string SeeThroughTag = "Player";

        private Transform m_Cam;
        private Transform m_Pivot;

        private void Start()
        {
            LowerRotationPointCam();
        }

        // Takes the camera and the point it turns around (the camera's parent) afresh, after the
        // rig has moved or changed them.
        public void LowerRotationPointCam()
        {
            Camera cam = GetComponentInChildren<Camera>(true);
            m_Cam = cam != null ? cam.transform : null;
            m_Pivot = m_Cam != null ? m_Cam.parent : null;
        }

        private void LateUpdate()
        {
            if (m_Cam == null || m_Pivot == null)
                return;
            Vector3 from = m_Pivot.position;
            Vector3 toCam = m_Cam.position - from;
            float distance = toCam.magnitude;
            if (distance <= closestDistance)
                return;
            Vector3 dir = toCam / distance;
            float nearest = distance;
            foreach (RaycastHit hit in Physics.RaycastAll(from, dir, distance))
            {
                if (hit.collider.isTrigger || hit.collider.CompareTag(SeeThroughTag))
                    continue;
                if (hit.distance < nearest)
                    nearest = hit.distance;
            }
            if (nearest < distance)
                m_Cam.position = from + dir * Mathf.Max(nearest - Margin, closestDistance);
        }
    }
}
