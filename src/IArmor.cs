/// <summary>
/// Exposes armor points as a ValueInfo that can be read and set.
/// </summary>
public interface IArmor
{
    ValueInfo ArmorPoints { get; set;}
}
