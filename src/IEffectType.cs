/// <summary>
/// Exposes the effect type as a read-only integer.
/// </summary>
public interface IEffectType
{
	int EffectType { get;}
}
