/*
 * Event data for damage: incoming and receiver damage as ints, an armor-bypass flag, and the
 * subject and owner. Both setters return the same instance so calls chain, e.g. new
 * DamageArgs().SetDamage(10, 4).SetObjects(false).
 */
using UnityEngine;
using System;
public class DamageArgs : EventArgs
{
    public OutDamageInfo Dmg;

    public int InDmg;
    public int ReceiverDmg;

    public bool IgnoreArmor;

    public GameObject Subject;
    public IOwner Owner;

    public DamageArgs()
    {

    }

    public DamageArgs SetDamage(int inDmg, int receiverDmg)
    {
        InDmg = inDmg;
        ReceiverDmg = receiverDmg;
        return this;
    }
    public DamageArgs SetObjects(bool ignoreArmor, GameObject subject = null, IOwner owner = null)
    {
        IgnoreArmor = ignoreArmor;
        Subject = subject;
        Owner = owner;
        return this;
    }
}
