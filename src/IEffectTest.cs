/*
 * Applies an effect of type T to a target GameObject.
 */
using UnityEngine;

public interface IEffectTest<T>
{
	void Set(T effect, GameObject target);
}
