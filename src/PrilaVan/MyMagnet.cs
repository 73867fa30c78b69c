/*
 * Relays triggers on a magnet: Box-tagged colliders entering it are offered to the crane as cargo,
 * and a broken joint makes the crane drop.
 */
using UnityEngine;

namespace PrilaVan
{
    public class MyMagnet : MonoBehaviour
    {
        [SerializeField] private MyCrane crane;

        void Start()
        {
            if (crane == null)
            {
                Debug.LogError("Init Crane In Magnet");
                // Fails at start when no crane is assigned, rather than at the first trigger.
                throw new System.NullReferenceException("Init Crane In MyMagnet.cs");
            }
        }

        void OnTriggerEnter(Collider col)
        {
            if (!col.CompareTag("Box")) return;

            // Uses the Rigidbody on the collider's object or its nearest parent; TakeCargo ignores
            // a null one.
            crane.TakeCargo(col.GetComponentInParent<Rigidbody>());
        }

        void OnJointBreak(float breakForce)
        {
            crane.Drop();
        }
    }
}
