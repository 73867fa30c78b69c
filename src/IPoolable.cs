public interface IPoolable
{
	/// <summary>
	/// Spawn and despawn hooks for objects that are reused from a pool.
	/// </summary>
	void OnSpawn();

	void OnDespawn();

	/// <summary>
	/// Release runs when the object goes back into its pool, Destruction when the pool lets it go.
	/// </summary>
	void Release();

	void Destruction();
}
