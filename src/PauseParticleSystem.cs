/*
 * Each time the object is enabled, this waits pauseTime seconds of scaled time and then pauses the
 * ParticleSystem on the same GameObject, doing nothing if there is none.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Приостановка эффектов
/// </summary>
public class PauseParticleSystem : MonoBehaviour
{
    [SerializeField] private float pauseTime = 10f;

    private IEnumerator PauseSystem()
    {
        yield return new WaitForSeconds(pauseTime);
        ParticleSystem p = GetComponent<ParticleSystem>();
        if (p != null)
        {
            p.Pause();
        }
    }

    private void OnEnable()
    {
        // A new coroutine starts on every enable, so re-enabling restarts the delay from zero.
        StartCoroutine(PauseSystem());
    }
}
