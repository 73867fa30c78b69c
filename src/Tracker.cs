/*
 * Each late frame moves this object onto the player-controlled object, skipping frames with none.
 */
using UnityEngine;
public class Tracker : MonoBehaviour
{
	private Transform cachedTransform;
	public Vector3 Offset;
	public bool fixX;
	public bool fixY;
	public bool fixZ;
	private void Awake()
	{
		cachedTransform = base.transform;
	}
	private void LateUpdate()
	{
		if (Player.CurrentObjectPlayerControl == null)
		{
			return;
		}
		Vector3 position = Player.CurrentObjectPlayerControl.position;
		// Offset is not added: a flagged axis is replaced outright, so with fixY and Offset.y 5
		// the height stays at 5.
		if (fixX)
		{
			position.x = Offset.x;
		}
		if (fixY)
		{
			position.y = Offset.y;
		}
		if (fixZ)
		{
			position.z = Offset.z;
		}
		cachedTransform.position = position;
	}
}
