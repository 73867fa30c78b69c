/*
 * Takes a raycast hit, a direction and an impulse by ref, and returns a bool.
 */
using UnityEngine;

public interface IRangeHitReceiver
{
	bool SetRangeHitAbsorbLogicImpulse(ref RaycastHit hit, ref Vector3 dir, ref float impulse);
}
