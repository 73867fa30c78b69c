/*
 * Events for adding and removing a passenger, each passing two GameObjects.
 */
using System;
using UnityEngine;

public interface IPassengers
{
	event Action<GameObject, GameObject> OnAddPassenger;
	event Action<GameObject, GameObject> OnRemovePassenger;
}
