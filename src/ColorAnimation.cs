/*
 * Flips the attached Image between its color at Awake and the configured color every timer
 * seconds. The flipping starts each time the component is enabled and stops when it is disabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ColorAnimation : MonoBehaviour
{
	Image graphic;
	public Color color;
	public float timer = 1;
	Color originalColor;
	YieldInstruction waiter;


	void Awake()
	{
		graphic = GetComponent<Image>();
		if (graphic)
		{
			originalColor = graphic.color;
		}
	}

	void OnEnable()
	{
		if (graphic)
		{
			StartCoroutine(Chanager(timer));
		}
	}
	void OnDisable()
	{
		StopAnim();
	}

	public void StopAnim()
	{
		StopAllCoroutines();
	}

	IEnumerator Chanager(float time)
	{
		bool changeColor = true;
		// timer is read when the component is enabled, so later changes apply only after the next
		// enable.
		waiter = new WaitForSeconds(time);
		while (true)
		{
			yield return waiter;
			graphic.color = changeColor ? color : originalColor;
			changeColor = !changeColor;
		}
	}
}
