/// <summary>
/// Ammunition contract: change counts, reload, read AmmoInfo, and query full, empty and cage
/// states.
/// </summary>
public interface IAmmo
{
	void AddAmmo(int count);

	void RemoveAmmo(int count);

	void Reload();

	AmmoInfo Ammo { get; }

	bool IsFullAmmo { get; }

	bool IsFullEmpty { get; }

	bool IsEmptyCage { get; }

	bool IsFullCage { get; }
}
