/*
 * Deactivates or destroys a non-looping particle effect once it has finished playing. Awake turns
 * on play on awake and removes this component from looping systems, which never stop being alive.
 * OnEnable starts a countdown, and Update waits until no particles remain before acting according
 * to OnlyDeactivate.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDeactiveOrDestroyParticleSystem : MonoBehaviour
{
	[Header("НЕ ИСПОЛЬЗОВАТЬ ДЛЯ ЗАЦИКЛЕННЫХ. АВТО УСТАНОВКА PLAY ON AWAKE")]
    public bool OnlyDeactivate = true;
    private GameObject cachedGameObject;
    private ParticleSystem particles;
    private float remainingTime;

    /// <summary>
    /// If the object is already active, SetActive(true) restarts the effect with its children
    /// instead of leaving it running. Any other call just sets the active state.
    /// </summary>
    public void SetActive(bool state)
    {
        if(cachedGameObject.activeSelf && state)
        {
            particles.Stop(true);
            particles.Play(true);
        } else
        {
            cachedGameObject.SetActive(state);
        }
    }
	
    private void Awake()
    {
        cachedGameObject = gameObject;
        particles = cachedGameObject.GetComponent<ParticleSystem>();
        if (particles == null)
        {
            Destroy(this);
            return;
        }
        particles.playOnAwake = true;
        DestroyIfLooping();
    }

    private void DestroyIfLooping()
    {
        if (particles.loop)
            Destroy(this);
    }

    private void OnEnable()
    {
        // The countdown starts from the system's current playback time. IsAlive is only checked
        // once that many seconds of deltaTime have passed.
        remainingTime = particles.time;
    }

    private void Update()
    {
        if (remainingTime <= 0.0)
        {
            if (!particles.IsAlive(true))
            {
                if (OnlyDeactivate)
                    cachedGameObject.SetActive(false);
                else
                    Destroy(cachedGameObject);
            }
        }
        else
            remainingTime -= Time.deltaTime;
    }
}
