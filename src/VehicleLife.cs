/*
 * Abstract contract for vehicle events: death, burning and after-death notifications.
 */
using System;
using UnityEngine;

public abstract class VehicleLife : MonoBehaviour
{
	public abstract event Action<GameObject> OnDeath;

	public abstract event Action Burning;

	public abstract event Action<GameObject> OnAfterDeath;
}
