/*
 * Makes a UI Text blink between its original colour and a given colour for a set time, then
 * restores the original colour. StartFlick starts repeated calls to Flick, and Flick counts its
 * calls and cancels itself once the time has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using Obfuscator.Attribute;

// Класс-хелпер мигания текста. 
public class TextFlick : MonoBehaviour
{
	// Dependencies
	private Text textComponent;

	// State
	private int currentShow;
	private Color startColor;
	private Color noColor;
	private Color textColor;
	private bool isFlickPlaying;

	// Plugs
	private float timeBetweenFlick = 0.5f;
	private float flickTime = 2f;

	private void Awake()
	{
		textComponent = GetComponent<Text>();
		if (textComponent != null)
		{
			textColor = textComponent.color;
			startColor = textColor;
		}
	}

	// Включить мигания текста 
	public void StartFlick(Color col, float time = 2f, float betwTime = 0.5f)
	{
		// A call while blinking is under way is ignored, so the first call's colour and timing
		// stay in force.
		if (!isFlickPlaying)
		{
			isFlickPlaying = true;
			noColor = col;
			timeBetweenFlick = betwTime;
			currentShow = 0;
			if (textComponent != null)
			{
				flickTime = time;
				InvokeRepeating("Flick", 0f, timeBetweenFlick);
			}
		}
	}
	
	/// <summary>
	/// Flick is invoked by its name string, so the method name must stay equal to the strings in
	/// StartFlick and Flick.
	/// </summary>
	[DoNotRename]
	private void Flick()
	{
		currentShow++;
		// With time 2 and interval 0.5, the first call runs at once and calls 1 to 4 toggle the
		// colour. Call 5 (5 × 0.5 = 2.5 > 2) restores the colour and stops.
		if ((currentShow * timeBetweenFlick) > flickTime)
		{
			// Костыль  для точного возвращения цвета
			textColor = startColor;
			CancelInvoke("Flick");
            isFlickPlaying = false;
		}
		else
		{
			textColor = textColor == startColor ? noColor : startColor;
		}
		textComponent.color = textColor;
	}  
}
