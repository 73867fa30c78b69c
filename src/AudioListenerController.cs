/*
 * Each LateUpdate, places this object at the player-controlled object's position with the
 * free-look camera's rotation, skipping frames with no controlled object.
 */
using UnityEngine;

public class AudioListenerController : MonoBehaviour
{
	private Transform _trans;

	public static AudioListenerController I;

	private void Awake()
	{
		_trans = base.transform;
		I = this;
	}

	private void LateUpdate()
	{
		if (Player.CurrentObjectPlayerControl == null)
		{
			return;
		}
		_trans.position = Player.CurrentObjectPlayerControl.position;
		_trans.rotation = FreeLookCam.I.thisTrans.rotation;
	}
}
