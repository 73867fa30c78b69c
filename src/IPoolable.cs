public interface IPoolable
{
	/// <summary>
	/// Spawn and despawn hooks for objects that are reused from a pool.
	/// </summary>
	void OnSpawn();

	void OnDespawn();
}
