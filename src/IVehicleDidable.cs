/*
 * Raises OnVehicleDisable and passes a GameObject with it.
 */
using System;
using UnityEngine;

public interface IVehicleDidable
{
	event Action<GameObject> OnVehicleDisable;
}
