/*
 * Attaches a spawned character to another spawned object for a mission. It turns off the
 * character's capsule collider, physics, navigation and AI control and makes its health immortal.
 * It then parents the character to the StormRider object while keeping its world position. One
 * frame later it freezes the rigidbody and zeroes the local position.
 */
using UnityEngine;
using System.Collections;

namespace PrilaVan
{
    public class ZedOptionsForMission1 : MonoBehaviour
    {
        [SerializeField]
        private IObjectForWaypoint m_Zed;

        [SerializeField]
        private IObjectForWaypoint m_StormRider;

        private Rigidbody rb;

        /// <summary>
        /// This runs one frame after Start, after the SetParent call there.
        /// </summary>
        private IEnumerator SkipFrame()
        {
            yield return null;
            this.rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
            m_Zed.Get().transform.localPosition = Vector3.zero;
        }

        void Start()
        {
            GameObject m = m_Zed.Get();

            CapsuleCollider capsule = m.GetComponent<CapsuleCollider>();
            if (capsule != null)
            {
                capsule.enabled = false;
            }

            rb = m.GetComponent<Rigidbody>();

            if (rb != null)
            {
                rb.isKinematic = true;
            }

            Healther healther = m.GetComponent<Healther>();

            if (healther != null)
            {
                healther.Immortal = true;
            }

            UnityEngine.AI.NavMeshAgent nav = m.GetComponent<UnityEngine.AI.NavMeshAgent>();
            if (nav != null)
            {
                nav.enabled = false;
            }

            ImprovedAICharacterControl impul = m.GetComponent<ImprovedAICharacterControl>();
            if (impul != null)
            {
                impul.enabled = false;
            }

            // Passing true keeps the world position at the moment of parenting, and SkipFrame then
            // zeroes the local position.
            m_Zed.transform.SetParent(m_StormRider.Get().transform, true);

            StartCoroutine(SkipFrame());
        }
    }
}
