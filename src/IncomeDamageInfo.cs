/*
 * Damage record: armor-ignore flag, incoming and received damage, a kill flag, the source and the
 * owner.
 */
using UnityEngine;

public struct IncomeDamageInfo
{
	// Fields
	public bool IgnoreArmor;
	
	public float InDmg;
	
	public float ReceivedDmg;
	
	public bool Kill;
	
	public object Source;
	
	public IOwner Owner;
}
