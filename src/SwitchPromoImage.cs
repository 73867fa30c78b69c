/*
 * Picks a loading-screen image index and finds the atlas that lists it. It loads that atlas from
 * Resources under LoadingImages and assigns the sprite named after the aspect enum and the index,
 * such as AR16_9_3. On Android the first few calls return a fixed image, counted down in
 * PlayerPrefs; otherwise a random configured index is used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SwitchPromoImage : MonoBehaviour
{
	public int GetCurrentImage()
	{
		return this.img;
	}

	private void OnValidate()
	{
		if (!Application.isPlaying)
		{
			this.DetectAspectRatio();
		}
	}

	private void OnDestroy()
	{
		if (!Application.isPlaying)
		{
			this.LoadBackImage.sprite = null;
		}
	}

	private void DetectAspectRatio()
	{
		// Detection runs only while pl is unset. For example, 1920x1080 gives 1.78 and picks 16:9,
		// and 1024x768 gives 1.33 and picks 4:3.
		if (this.pl == PlatformAR.AR0)
		{
			if ((float)Screen.width / Screen.height > 1.55f)
			{
				this.pl = PlatformAR.AR16_9;
				return;
			}
			this.pl = PlatformAR.AR4_3;
		}
	}

	private void Awake()
	{
		this.DetectAspectRatio();
		if (this.SwitchOnAwake)
		{
			this.SetRandomImage();
		}
	}

	[ContextMenu("SetRandomImage")]
	public void SetRandomImage()
	{
		// With no indices configured, the image is turned black instead.
		if (this.IndexLoadingImages == null || this.IndexLoadingImages.Length == 0)
		{
			if (this.LoadBackImage)
			{
				this.LoadBackImage.color = Color.black;
			}
			return;
		}
		RuntimePlatform platform = Application.platform;
		bool isEditor = false;
		this.img = this.ChooseImage(!isEditor && platform == RuntimePlatform.Android);
		string atlasName = this.GetAtlasName(this.img);
		if (string.IsNullOrEmpty(atlasName))
		{
			return;
		}
		Sprite sprite = this.FindSprite(atlasName, this.pl + "_" + this.img);
		// A missing 4:3 sprite falls back to 16:9, and pl stays switched for later calls.
		if (sprite == null && this.pl == PlatformAR.AR4_3)
		{
			this.pl = PlatformAR.AR16_9;
			sprite = this.FindSprite(atlasName, this.pl + "_" + this.img);
		}
		if (sprite != null && this.LoadBackImage)
		{
			this.LoadBackImage.sprite = sprite;
		}
	}

	private int ChooseImage(bool useFixedImage = false)
	{
		if (useFixedImage)
		{
			// The counter is seeded once with m_FixedImageShowCount. With 4, calls one to four
			// return the fixed image and leave 3, 2, 1 and 0, and the fifth call falls through to
			// a random index.
			if (!PlayerPrefs.HasKey(this.m_LoadImagesKey))
			{
				PlayerPrefs.SetInt(this.m_LoadImagesKey, this.m_FixedImageShowCount);
				PlayerPrefs.Save();
			}
			int showsLeft = PlayerPrefs.GetInt(this.m_LoadImagesKey);
			if (showsLeft > 0)
			{
				PlayerPrefs.SetInt(this.m_LoadImagesKey, --showsLeft);
				PlayerPrefs.Save();
				return this.m_FixedImageID;
			}
		}
		return this.IndexLoadingImages[UnityEngine.Random.Range(0, this.IndexLoadingImages.Length)];
	}

	private Sprite FindSprite(string atlasName, string spriteName)
	{
		// The same string serves as the PlayerPrefs key and as the Resources folder.
		Sprite[] sprites = Resources.LoadAll<Sprite>(this.m_LoadImagesKey + "/" + atlasName);
		if (sprites != null)
		{
			for (int i = 0; i < sprites.Length; i++)
			{
				if (sprites[i].name == spriteName)
				{
					return sprites[i];
				}
			}
		}
		return null;
	}

	private string GetAtlasName(int imageIndex)
	{
		// The first node listing the index wins; a null result makes SetRandomImage stop.
		for (int i = 0; i < this.IndexByAtlasName.Length; i++)
		{
			int[] indexsImg = this.IndexByAtlasName[i].IndexsImg;
			for (int j = 0; j < indexsImg.Length; j++)
			{
				if (indexsImg[j] == imageIndex)
				{
					return this.IndexByAtlasName[i].AtlasName;
				}
			}
		}
		return null;
	}

	[SerializeField]
	private int m_FixedImageID;

	public bool SwitchOnAwake;

	public Image LoadBackImage;

	public int[] IndexLoadingImages;

	[SerializeField]
	private SwitchPromoImage.Node[] IndexByAtlasName;

	[SerializeField]
	private int m_FixedImageShowCount = 4;

	private int img = -1;

	private PlatformAR pl = PlatformAR.AR0;

	private string m_LoadImagesKey = "LoadingImages";

	[Serializable]
	private class Node
	{
		public int[] IndexsImg;

		public string AtlasName;
	}
}
