using UnityEngine;

/// <summary>
/// Creates and removes visual effects. An effect is the prefab that VehiclesMiscStaticData.Get
/// finds by DefaultParameters.namePrefab, placed by the parameters: in the parent's space with
/// Space.Self, in world space otherwise.
/// </summary>
public class VisualEffectController
{
    public const string explosion = "Explosion";

    public const string sparks = "Sparks";

    public const string puffBlack = "CarEngineSmoke";

    /// <summary>
    /// Seconds an explosion or a puff stays before it is removed.
    /// </summary>
    public const float OneShotLifeTime = 5f;

    /// <summary>
    /// Returns null when no prefab is found for the name.
    /// </summary>
    public static GameObject Create(DefaultParameters parameters)
    {
        GameObject prefab = VehiclesMiscStaticData.Get(parameters.namePrefab);
        if (prefab == null)
            return null;

        GameObject effect = Object.Instantiate(prefab);
        Transform tf = effect.transform;
        if (parameters.parent != null)
            tf.SetParent(parameters.parent, false);
        if (parameters.space == Space.Self)
        {
            tf.localPosition = parameters.position;
            tf.localRotation = parameters.rotation;
        }
        else
        {
            tf.position = parameters.position;
            tf.rotation = parameters.rotation;
        }
        return effect;
    }

    /// <summary>
    /// Null or an already removed effect is ignored.
    /// </summary>
    public static void KillVisualEffect(GameObject effect)
    {
        if (effect != null)
            Object.Destroy(effect);
    }

    /// <summary>
    /// A spark of the contact sparkle set kept under the parameters' parent.
    /// </summary>
    public static GameObject AAAAAAAAAAAAAAuj(DefaultParameters parameters)
    {
        parameters.namePrefab = sparks;
        return Create(parameters);
    }

    /// <summary>
    /// A short black puff at a hit point.
    /// </summary>
    public static GameObject VisualEffect_PUFFBLACK(DefaultParameters parameters)
    {
        parameters.namePrefab = puffBlack;
        GameObject effect = Create(parameters);
        if (effect != null)
            Object.Destroy(effect, OneShotLifeTime);
        return effect;
    }

    /// <summary>
    /// An explosion. tr keeps its damage and push, sound its audio. A negative number keeps the
    /// prefab's own value: force and multiplier set the push (ExplosionPhysicsForce), the radii
    /// and precentLosshealth (the largest damage) the damage (ExplosionDamage).
    /// </summary>
    public static GameObject AAAAAAAAAAAAAAAAAAAAAsy(DefaultParameters parameters, bool tr = true, bool sound = true,
        int force = -1, float multiplier = -1f, float radiusDamage = -1f, float minRadiusDamage = -1f,
        int precentLosshealth = -1)
    {
        return Explode(parameters, tr, sound, force, multiplier, radiusDamage, minRadiusDamage, -1f, -1f, precentLosshealth);
    }

    /// <summary>
    /// A vehicle's explosion; the numbers are as in AAAAAAAAAAAAAAAAAAAAAsy, plus the radii of the
    /// camera shake and of the push.
    /// </summary>
    public static GameObject VisualEffect_VEHICLE_EXPLODE(DefaultParameters parameters, bool tr, bool sound,
        int force, int multiplier, int radiusDamage, int minRadiusDamage, int radiusShake, int radiusForce,
        int precentLosshealth)
    {
        return Explode(parameters, tr, sound, force, multiplier, radiusDamage, minRadiusDamage, radiusShake, radiusForce, precentLosshealth);
    }

    private static GameObject Explode(DefaultParameters parameters, bool tr, bool sound, float force, float multiplier,
        float radiusDamage, float minRadiusDamage, float radiusShake, float radiusForce, float maxDamage)
    {
        parameters.namePrefab = explosion;
        GameObject effect = Create(parameters);
        if (effect == null)
            return null;

        ExplosionDamage damage = effect.GetComponentInChildren<ExplosionDamage>(true);
        ExplosionPhysicsForce push = effect.GetComponentInChildren<ExplosionPhysicsForce>(true);
        // Both run one frame after the effect is enabled, so the values set here are the ones used.
        if (!tr)
        {
            if (damage != null) Object.Destroy(damage);
            if (push != null) Object.Destroy(push);
        }
        else
        {
            if (damage != null)
            {
                if (radiusDamage >= 0f) damage.RadiusDamage = radiusDamage;
                if (minRadiusDamage >= 0f) damage.MinRadiusDamage = minRadiusDamage;
                if (radiusShake >= 0f) damage.RadiusShake = radiusShake;
                if (maxDamage >= 0f) damage.MaxDamage = maxDamage;
            }
            if (push != null)
            {
                if (force >= 0f) push.explosionForce = force;
                if (multiplier >= 0f) push.Multiplier = multiplier;
                if (radiusForce >= 0f) push.RadiusForce = radiusForce;
            }
        }
        if (!sound)
        {
            AudioSource[] sources = effect.GetComponentsInChildren<AudioSource>(true);
            for (int i = 0; i < sources.Length; i++)
                sources[i].Stop();
        }
        Object.Destroy(effect, OneShotLifeTime);
        return effect;
    }
}
