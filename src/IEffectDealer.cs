/*
 * Exposes an owner and the array of MyEffect values it deals.
 */
using UnityEngine;

public interface IEffectDealer
{
	IOwner Owner{ get; }
	MyEffect[] Effects { get;}
}
