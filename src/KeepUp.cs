using UnityEngine;

/// <summary>
/// Keeps a chasing car (a CarInfo on this object) near the player's car: farther than
/// distanceCutoff it drives as fast as it can, nearer it keeps to the player car's speed. With
/// Wait it stands until the player car first comes within distanceCutoff.
/// </summary>
public class KeepUp : MonoBehaviour
{
	public CarInfo CarPlayer;

	public bool Wait;

	public float distanceCutoff = 20f;

	CarInfo car;

	void Start()
	{
		car = GetComponent<CarInfo>();
	}

	void FixedUpdate()
	{
		bool near = (CarPlayer.TF.position - car.TF.position).sqrMagnitude <= distanceCutoff * distanceCutoff;
		if (Wait)
		{
			Wait = !near;
			car.AI.enabled = near;
		}
		car.AI.limitSpeed = near;
		car.AI.maximumSpeed = Mathf.Max(CarPlayer.Controller.Speed, 1f);
	}
}
