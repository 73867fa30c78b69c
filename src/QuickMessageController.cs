/*
 * Shows a text panel for a limited time and then hides it, through one scene-wide instance. A new
 * message replaces the old text and restarts the timer. Disabling the component hides the panel at
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class QuickMessageController : MonoBehaviour
{
	public static QuickMessageController Instance;
	
	public GameObject QuickMessagePanel;
	public Text MessageText;

	Coroutine waitCor;
	YieldInstruction waitTime;
	
	private void Awake()
	{
		Instance = this;

		if (QuickMessagePanel)
		{
			QuickMessagePanel.SetActive(false);
		}
	}

	private void OnDisable()
	{
		HideMessage();
	}


	public void ShowQuickMessage(string str, float timer = 5f)
	{
		if (QuickMessagePanel)
		{
			QuickMessagePanel.SetActive(true);
			MessageText.text = str;
			if (waitCor != null)
			{
				StopCoroutine(waitCor);
			}
			// Stopping the earlier coroutine first means only the newest message's timer can hide
			// the panel.
			waitCor = StartCoroutine(WaitQuickMessage(timer));
		}
	}

	IEnumerator WaitQuickMessage(float timer)
	{
		// A zero or negative duration falls back to five seconds, so the panel never closes on the
		// next frame.
		if (timer <= 0f) {
			timer = 5f;
		}
		waitTime = new WaitForSeconds(timer);
		yield return waitTime;
		HideMessage();
	}

	public void HideMessage()
	{
		if(waitCor != null)
		{
			StopCoroutine(waitCor);
		}
		if(QuickMessagePanel) {
			QuickMessagePanel.SetActive(false);
		}
	}

}
