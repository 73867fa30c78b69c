/*
 * Removes objects on layer 12 that enter this trigger and carry a Healther but no MissionAI, by
 * dealing overwhelming damage and then deactivating them.
 */
using UnityEngine;
using PrilaVan;

public class KillThemAll : MonoBehaviour
    {
    void OnTriggerEnter(Collider other)
        {
        if (other.gameObject.layer == 12)
            {

            Healther h = other.GetComponent<Healther>();
            // Trigger colliders are skipped, so only the object's solid collider causes the kill.
            if (h != null && !other.isTrigger)
                {

                    MissionAI mi = other.GetComponent<MissionAI>();
                    if (mi == null)
                        {
                        h.SetDamage(1000000f, true, null, null);
                        h.gameObject.SetActive(false);
                        }

                }
            } 
        }

    }
