/*
 * Lets an object handle a Unity Collision passed to it, returning a bool result.
 */
using UnityEngine;

public interface ICollisionReceiver
{
	bool OnCollision(Collision collision);
}
