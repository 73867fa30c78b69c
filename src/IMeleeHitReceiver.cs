/*
 * Handles a melee RaycastHit and hit direction, both passed by ref, returning a bool.
 */
using UnityEngine;

public interface IMeleeHitReceiver
{
	bool OnMeleeHit(ref RaycastHit hit, ref Vector3 direction);
}
