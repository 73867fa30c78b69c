/*
 * Switches one on/off state across a material swap, an audio source and a map object; each of
 * these parts is optional and is skipped when null.
 */
using UnityEngine;

[System.Serializable]
public class Flasher
{
	public MeshRenderer Mesh;

	public bool IsActive;

	public Material Default;

	public Material Active;

	public AudioSource Source;

	public GameMaps.MappedObject MapObj;

	private int id = -1;

	/// <summary>
	/// Registering stores the returned id, and unregistering passes that same field by reference,
	/// so the two calls must be paired on the same instance.
	/// </summary>
	public void SetAudioRegistered(bool state)
	{
		if (Source != null)
		{
			if (state)
			{
				id = AudioController.Register(Source, false);
			}
			else
			{
				AudioController.AAAAAAAAAAAAAAAAmi(ref id);
			}
		}
	}

	public bool IsActiveFlasher => IsActive;

	public void SetActive(bool state)
	{
		IsActive = state;
		if (Mesh != null)
		{
			Mesh.material = ((!state) ? Default : Active);
		}
		if (Source != null)
		{
			if (state)
			{
				if (!AudioUtillity.AAAAAAAAAAAAAAAAAAmp(Source))
				{
					Source.Play();
				}
			}
			else if (Source.isPlaying)
			{
				Source.Stop();
			}
		}
		if (MapObj != null)
		{
			if (state)
			{
				if (!MapObj.enabled)
				{
					MapObj.enabled = true;
				}
			}
			else if (MapObj.enabled)
			{
				MapObj.enabled = false;
			}
		}
	}
}
