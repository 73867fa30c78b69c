/*
 * Pairs a clip with its AudioData settings and a world position.
 */
using UnityEngine;

public class AudioSourceInfo
{
	public AudioClip Clip;

	public AudioData SettingsSource;

	public Vector3 Pos;
}
