/*
 * Keeps AudioController in step with stored player data: it pushes the saved music and sound
 * volumes on enable, on start and after data loads, writes the volumes back when AudioController
 * reports a change, and passes it the frame times each Update.
 */
using UnityEngine;
[RequireComponent(typeof(AudioController))]
public class AudioSettings : MonoBehaviour
{
	private void Start()
	{
		AudioController.SetPause(GameController.Paused);
		AudioController.SetVolume(StaticData.PD.Music, StaticData.PD.Sound);
	}

	private void Update()
	{
		AudioController.UpdateTime(TimeManager.TimeDeltaTime, TimeManager.UnscaledDeltaTime);
	}

	private void OnEnable()
	{
		StaticData.EndLoadPD += EndLoadPD;
		AudioController.Change += ChangeVol;
		AudioController.SetVolume(StaticData.PD.Music, StaticData.PD.Sound);
	}

	private void OnDisable()
	{
		StaticData.EndLoadPD -= EndLoadPD;
		AudioController.Change -= ChangeVol;
	}

	private void EndLoadPD()
	{
		AudioController.SetVolume(StaticData.PD.Music, StaticData.PD.Sound);
	}

	private void ChangeVol()
	{
		StaticData.PD.Sound = AudioController.SoundVolume;
		StaticData.PD.Music = AudioController.MusicVolume;
	}
}
