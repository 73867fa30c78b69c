/// <summary>
/// Exposes points as a ValueInfo that can be read and set.
/// </summary>
public interface IPoints
{
    ValueInfo Points { get; set;}
}
