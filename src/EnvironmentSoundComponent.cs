/*
 * Plays looping city ambience on an audio source from AudioController, stopping it while the
 * player is in a vehicle and resuming it on exit.
 */
using UnityEngine;
public class EnvironmentSoundComponent : MonoBehaviour
{
	public AudioClip citySoundsClip;

	private AudioSource _source;

	private void Start()
	{
		AudioController.GetAudioSource(out _source, false);
		_source.clip = citySoundsClip;
		// A spatial blend of 0 makes the sound fully 2D, so listener position has no effect.
		_source.spatialBlend = 0f;
		_source.loop = true;
		_source.volume = 0.5f;
		_source.Play();
	}

	private void OnEnable()
	{
		PlayerController.I.VehicleControl.InVeh += InVeh;
		PlayerController.I.VehicleControl.OutVeh += OutVeh;
	}

	private void OnDisable()
	{
		PlayerController.I.VehicleControl.InVeh -= InVeh;
		PlayerController.I.VehicleControl.OutVeh -= OutVeh;
	}

	private void InVeh(VehicleInfo _info)
	{
		_source.Stop();
	}

	private void OutVeh(VehicleInfo _info)
	{
		_source.Play();
	}
}
