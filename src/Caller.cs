/// <summary>
/// One call for the phone (MobilePhoneControl): who calls (NpcName, also the call's key in the
/// queue) and how it rings (TypeCall: MobilePhoneControl.CALL_TYPE_MOSCOW_CALLER or
/// CALL_TYPE_SIMPSON_CALLER). Start runs when the call is answered, Cancel when it is rejected;
/// the calls that bring a mission override them.
/// </summary>
public class Caller
{
    public readonly string NpcName;
    public readonly int TypeCall;

    public Caller(string npcName, int typeCall)
    {
        NpcName = npcName;
        TypeCall = typeCall;
    }

    public virtual void Start()
    {
    }

    public virtual void Cancel()
    {
    }
}
