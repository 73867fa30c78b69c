/*
 * Shows TimeManager.FPS on the required Text every frame, unless destroyOnStart removes the whole
 * object at Start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FPSCounter : MonoBehaviour
{
	Text text;
	public bool destroyOnStart = true;

	void Start()
	{
		text = GetComponent<Text>();
		if (destroyOnStart)
		{
			Destroy(gameObject);
			return;
		}

	}

	void Update()
	{
		text.text = string.Format("{0} FPS", TimeManager.FPS);
	}
}
