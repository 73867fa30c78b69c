/*
 * Bundles an audio source's transform, game object, component, owning pool, lifetime values and
 * flags.
 */
using UnityEngine;
public class AudioSourceData
{
	public Transform TF;

	public GameObject GO;

	public AudioSource AS;

	public ObjectsPool<AudioSourceData> pool;

	public float LifeTime;

	public float CurLifeTime;

	public bool UnscaleTime;

	public bool IsPool;

	public bool UnLimit;

	public int ID;
}
