/*
 * Binds the crane environment to the shared ID 0 and lazily caches the matching
 * AbstractStaticObjectEnvironment.Get(ID) result in I.
 */
using Misc;

public class CranesEnvironment : AbstractStaticObjectEnvironment
{
    private static AbstractStaticObjectEnvironment _I;
    private static int ID = 0;

    public CranesEnvironment()
    {
        innerID = ID;
    }

    public static AbstractStaticObjectEnvironment I
    {
        get
        {
            if (_I == null)
            {
                _I = AbstractStaticObjectEnvironment.Get(ID);
            }
            return _I;
        }
    }
}
