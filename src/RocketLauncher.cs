/*
 * Spawns a rocket at a launch point, aimed at the crosshair target if one exists, or else along
 * the player's rotation.
 */
using UnityEngine;

public class RocketLauncher : MonoBehaviour
{
	
	public GameObject RocketPrefab;

	public Transform PlayerTransform;
	public Transform StartPointTransform;

	private Vector3 addRotation = new Vector3(90, 0, 0);
	
	private void Awake ()
	{
		
	}

	public void StartRocket()
	{
		Quaternion rot = PlayerTransform.localRotation;
		
		if (PlayerCrosshair.Instance.TARGET != null)
		{
			// The aim point is 1.5 units above the target's pivot. LookAt changes the launch
			// point's rotation, and that rotation stays until the next aimed shot.
			StartPointTransform.LookAt(PlayerCrosshair.Instance.TARGET.position + Vector3.up * 1.5f);
			rot = StartPointTransform.rotation;
		}

		Instantiate(RocketPrefab, StartPointTransform.position, rot);
	}
	
}
