/// <summary>
/// Exposes a read-only integer TYPE.
/// </summary>
public interface IID
{
    int TYPE { get;}
}
