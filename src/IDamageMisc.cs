/// <summary>
/// Immortal and Invulnerable flags, each of which can be read and set.
/// </summary>
public interface IDamageMisc 
{
	bool Immortal { get; set;}
	bool Invulnerable { get; set;}
}
