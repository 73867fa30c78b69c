/*
 * Measures the combined collider bounds under a transform in the root's own frame, not in world
 * space.
 */
using UnityEngine;

public static class ColliderUtility
{
	public static Bounds GetCollidersBounds(this Transform root, bool ignoreTriggers = true, bool includeInactive = true)
	{
		Collider[] colliders = root.GetComponentsInChildren<Collider>(includeInactive);
		// The box starts at the origin with zero size, so the root's pivot is always inside it;
		// with no colliders this zero box is returned.
		Bounds bounds = new Bounds(TransEx.V3Zero, TransEx.V3Zero);
		if (colliders.Length > 0)
		{
			Quaternion rotation = root.rotation;
			Vector3 position = root.position;
			root.rotation = TransEx.RotZero;
			root.position = TransEx.V3Zero;
			for (int i = colliders.Length - 1; i >= 0; i--)
			{
				if (!ignoreTriggers || !colliders[i].isTrigger)
				{
					bounds.Encapsulate(colliders[i].bounds);
				}
			}
			root.rotation = rotation;
			root.position = position;
		}
		return bounds;
	}
}
