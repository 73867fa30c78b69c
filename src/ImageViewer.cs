using UnityEngine;

/// <summary>
/// The places on the screen where the tutorial shows its pictures and markers, one for each
/// ImageViewerPlace (under the game panel, over it, over the pause panel).
/// </summary>
public class ImageViewer : MonoBehaviour
{
	public static ImageViewer I;

	public RectTransform[] Places;

	void Awake()
	{
		I = this;
	}

	/// <summary>
	/// The enemies of a line are dead: what is shown over the game panel goes away.
	/// </summary>
	public void AfterDead()
	{
		Transform place = Places[(int)ImageViewerPlace.AfterGamePanel];
		for (int i = 0; i < place.childCount; i++)
			place.GetChild(i).gameObject.SetActive(false);
	}
}
