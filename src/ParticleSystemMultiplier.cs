/*
 * Scales every particle system on this object and its children by one multiplier at start, then
 * clears and replays each so the change shows.
 */
using UnityEngine;

public class ParticleSystemMultiplier : MonoBehaviour {
	public float multiplier = 1f;

	// Use this for initialization
	void Start ()
    {
        ParticleSystem[] allParticles = this.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem ps in allParticles)
        {
            ps.startSize *= multiplier;
            ps.startSpeed *= multiplier;
            // Lifetime uses the midpoint of the multiplier and one, so 3 gives 2.
            ps.startLifetime *= Mathf.Lerp(multiplier, 1, 0.5f);
            ps.Clear();
            ps.Play();
        }
    }
}
