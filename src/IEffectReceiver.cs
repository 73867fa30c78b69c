/*
 * Takes one MyEffect or an array of them on a target GameObject, and reports CanTakeEffects and an
 * owner.
 */
using UnityEngine;

public interface IEffectReceiver
{
	IOwner Owner{ get; }
    bool CanTakeEffects{ get; }
	void SetEffects(MyEffect[] effects, GameObject target);
	void SetEffect(MyEffect effect, GameObject target);
}
