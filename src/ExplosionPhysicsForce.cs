using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// создает физический взрыв, в радиусе RadiusForce
/// </summary>
public class ExplosionPhysicsForce : MonoBehaviour
{
    /// <summary>
    /// радиус взрыва для кручения твердых тел
    /// </summary>
    public float RadiusForce = 7;
    /// <summary>
    /// сила, что бы подбросило все что твердое
    /// </summary>
    public float explosionForce = 4;
    /// <summary>
    /// умножение силы и радиусов
    /// </summary>
    public float Multiplier = 1;

    /// <summary>
    /// Static buffers shared by every explosion. They hold 100 at first and grow when a query fills
    /// them.
    /// </summary>
    private static Collider[] hitColliders = new Collider[100];
    private static List<Rigidbody> cachRigidbodies = new List<Rigidbody>(100);

    private void OnEnable()
    {
        // Stops a pending run so re-enabling within a frame applies force only once.
        StopAllCoroutines();
        StartCoroutine(DelayCalculate());
    }

    IEnumerator DelayCalculate()
    {
        //дожидаемся что бы обновилась физика в объектах
        yield return null;

        float radius = RadiusForce * Multiplier;

        Vector3 pos = transform.position;
        int count = Physics.OverlapSphereNonAlloc(pos, radius, hitColliders, ExplosionDamage.DamageMask);
        if (count == hitColliders.Length)
        {
            hitColliders = Physics.OverlapSphere(pos, radius, ExplosionDamage.DamageMask);
            count = hitColliders.Length;
        }

        cachRigidbodies.Clear();
        // A body with several colliders is collected only once, so it gets a single impulse.
        for (int i = count - 1; i >= 0; i--)
        {
            Rigidbody rb = hitColliders[i].attachedRigidbody;

            if (rb != null && !cachRigidbodies.Contains(rb))
            {
                cachRigidbodies.Add(rb);

                CarLife tmpLife = rb.GetComponent<CarLife>();
                // The impulse is scaled by mass, so light and heavy bodies get the same velocity
                // change. Multiplier is also used as the upward modifier.
                if (tmpLife == null || ((!tmpLife.Immortal) && (!tmpLife.ImmuneExplosionForce)))
                    rb.AddExplosionForce(rb.mass * explosionForce * Multiplier, pos, radius, Multiplier, ForceMode.Impulse);
            }
        }
    }
}
