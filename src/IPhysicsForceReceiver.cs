/*
 * Same signatures as Unity's Rigidbody force methods, so callers can apply forces, torque,
 * positional and explosion forces; CanSetForce is a flag callers can check first.
 */
using UnityEngine;

public interface IPhysicsForceReceiver
{
	bool CanSetForce { get; }

	void AddForce(Vector3 force, ForceMode mode);

	void AddTorque(Vector3 torque, ForceMode mode);

	void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode);

	void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier, ForceMode mode);
}
