/*
 * Sets off one or more explosions at this object after a delay. Start waits m_StartDelay and then
 * runs ExplodeAfter. Each run either instantiates ExplosionPrefab as a child, which is destroyed
 * after 5 seconds, or, when no prefab is set, hands this object's position and rotation to
 * VisualEffectController. The run then reschedules itself m_Delay seconds later while the counter
 * stays above zero.
 */
using System.Collections;
using UnityEngine;

namespace PrilaVan
{
    public class CreateExplosion : MonoBehaviour
    {
        [SerializeField]
        GameObject ExplosionPrefab;
        [SerializeField]
        float m_StartDelay;
        [SerializeField]
        float m_Delay;
        [SerializeField]
        int m_Count = 1;
        Transform m_Me;
        // Use this for initialization
        private void Start()
        {
            m_Me = transform;

            // This decrement works together with the pre-decrement in ExplodeAfter. With m_Count =
            // 1 or 2 there is one explosion, and with m_Count = 3 there are two.
            m_Count--;
            StartCoroutine(ExplodeAfter(m_StartDelay));
        }

        IEnumerator ExplodeAfter(float delay)
        {
            yield return new WaitForSeconds(delay);

            if (!ExplosionPrefab)
            {
                VisualEffectController.AAAAAAAAAAAAAAAAAAAAAsy(new DefaultParameters(m_Me.position, m_Me.rotation));
            }
            else
            {
                var exp = Instantiate(ExplosionPrefab, transform.position, Quaternion.identity, transform);
                exp.SetActive(true);
                Destroy(exp, 5);
            }

            // After the explosion the counter is decremented before the test. A value of 1 at this
            // point becomes 0 and stops the chain.
            if (--m_Count > 0)
                StartCoroutine(ExplodeAfter(m_Delay));
        }
    }
}
