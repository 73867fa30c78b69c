/// <summary>
/// A bullet source that never has a bullet.
/// </summary>
public class EmptyFactoryProjectile : IGetElement<IProjectile>
{
    public bool GetElement(out IProjectile elem)
    {
        elem = null;
        return false;
    }
}
