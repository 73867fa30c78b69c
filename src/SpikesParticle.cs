/*
 * Adds optional overrides of the spawned system's shape radius and renderer length scale. They are
 * applied before the base color and reparenting step.
 */
using UnityEngine;

public sealed class SpikesParticle : ParticlePrefabInstance
{
    public bool UseRadiusCone;
    public bool UseLengthScale;
    public float LengthScale;
    public float RadiusCone;

    protected override void SetupParticle(ParticleSystem particle)
    {
        if (UseRadiusCone)
        {
            // The shape module is a struct, but its setters write straight through to the particle
            // system.
            var shape = particle.shape;
            shape.radius = RadiusCone;
        }

        if (UseLengthScale)
        {
            var particleRenderer = particle.GetComponent<ParticleSystemRenderer>();

            if (particleRenderer != null)
            {
                particleRenderer.lengthScale = LengthScale;
            }
        }

        base.SetupParticle(particle);
    }
}
