/// <summary>
/// Value type holding float damage figures, an armor-bypass flag and the source and owner of a hit.
/// Being a struct it is copied on assignment, so its setters change only the instance they are
/// called on.
/// </summary>
public struct OutDamageInfo
{
    public float InDmg;
    public float ReceivedDmg;
    public float ReceiverDmg;
    public float DmgArmor;
    public float DmgHealth;

    public bool IgnoreArmor;

    public object Source;
    public IOwner Owner;

    public void SetObjects(object source, IOwner owner)
    {
        Source = source;
        Owner = owner;
    }
    public void SetDamage(float inDmg, float receivedDmg, float receiverDmg)
    {
        InDmg = inDmg;
        ReceivedDmg = receivedDmg;
        ReceiverDmg = receiverDmg;
    }
}
