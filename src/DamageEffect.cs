using UnityEngine;

/// <summary>
/// Damage handed to an IDamageReceiver, with the object that dealt it and its owner.
/// </summary>
public class DamageEffect : MyEffect
{
    public float Damage;
    public bool IgnoreArmor;
    public GameObject Subject;
    public IOwner Owner;

    public void SetDamage(IDamageReceiver receiver)
    {
        if (receiver != null && receiver.CanDamage)
        {
            receiver.SetDamage(Damage, IgnoreArmor, Subject, Owner);
        }
    }
}
