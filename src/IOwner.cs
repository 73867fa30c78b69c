/*
 * Owner contract exposing its TypeOwner, GameObject and IAnchor, and checking ownership of a
 * Transform.
 */
using UnityEngine;

public interface IOwner
{
	TypeOwner GetTypeOwner { get; }

	bool IsOwner(Transform target);

	GameObject GameObj { get; }

	IAnchor Anchor { get; }
}
