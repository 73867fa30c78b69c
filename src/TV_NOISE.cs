using System;
using UnityEngine;

/// <summary>
/// The noise on a television screen: each frame the screen's noise texture is shifted by a random
/// offset. A screen without a material to draw the noise raises NotSupport when the noise first
/// starts, so the caller can show a picture instead.
/// </summary>
public class TV_NOISE : MonoBehaviour
{
	public Renderer ScreenRenderer;

	public event Action NotSupport;

	Material noise;

	void Start()
	{
		noise = ScreenRenderer != null ? ScreenRenderer.material : null;
		if (noise == null && NotSupport != null)
			NotSupport();
	}

	void Update()
	{
		if (noise != null)
			noise.mainTextureOffset = new Vector2(UnityEngine.Random.value, UnityEngine.Random.value);
	}
}
