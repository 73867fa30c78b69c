using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The tutorial's closing cut scene. Play shows Scene for Length seconds, then hides it and
/// raises OnEnd.
/// </summary>
public class CutScene_3 : MonoBehaviour
{
	public GameObject Scene;

	public float Length = 5f;

	public event UnityAction OnEnd;

	public void Play()
	{
		Scene.SetActive(true);
		StartCoroutine(PlayRoutine());
	}

	IEnumerator PlayRoutine()
	{
		yield return new WaitForSeconds(Length);
		Scene.SetActive(false);
		if (OnEnd != null)
			OnEnd();
	}
}
