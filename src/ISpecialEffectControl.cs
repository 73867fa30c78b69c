/// <summary>
/// Registers effects through TryAdd, whose bool result reports success, and unregisters them
/// through Remove.
/// </summary>
public interface ISpecialEffectControl
{
	bool TryAdd(ISpecialEffect effect);

	void Remove(ISpecialEffect effect);
}
