/// <summary>
/// Exposes health points as a ValueInfo that can be read and set.
/// </summary>
public interface IHealth
{
    ValueInfo HealthPoints { get; set;}
}
