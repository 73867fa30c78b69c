/*
 * On Awake, replaces this object with a copy of a particle prefab, placed at the prefab's or this
 * object's position and rotation. The copy is optionally deactivated and then set up, and then
 * this object is destroyed.
 */
using UnityEngine;

public class ParticlePrefabInstance : MonoBehaviour
{
    public bool UseStartColor = true;
    public bool UsePrefabRotation = true;
    public Color Color;
    public GameObject Prefab;
    public bool InactiveAfterInstance;
    public bool UsePrefabPosition;

    protected virtual void Initialize()
    {
        // With no prefab, or no ParticleSystem on its root, nothing spawns and this object stays.
        if (Prefab == null || Prefab.GetComponent<ParticleSystem>() == null)
        {
            return;
        }

        SpawnPrefab();
    }

    protected virtual void SpawnPrefab()
    {
        GameObject instance = Instantiate(Prefab, UsePrefabPosition ? Prefab.transform.position : transform.position, UsePrefabRotation ? Prefab.transform.rotation : transform.rotation);

        if (InactiveAfterInstance)
        {
            instance.SetActive(false);
        }

        SetupParticle(instance.GetComponent<ParticleSystem>());

        Destroy(gameObject);
    }

    protected virtual void SetupParticle(ParticleSystem particle)
    {
        if (UseStartColor)
        {
            particle.startColor = Color;
        }

        // Passing true keeps the copy at its spawned world position while it moves under this
        // object's parent.
        particle.transform.SetParent(transform.parent, true);
    }

    private void Awake()
    {
        Initialize();
    }
}
