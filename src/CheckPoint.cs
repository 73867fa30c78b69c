using System;
using UnityEngine;

/// <summary>
/// A point on the tutorial's route. TutorialMissionController sorts its checkpoints by Index and
/// shows one at a time with SetActive; the player walking into it (a trigger) hides it and raises
/// OnChecked with the player's object. A completed checkpoint no longer reacts.
/// </summary>
public class CheckPoint : MonoBehaviour
{
	public int Index;

	public CheckPointType type = CheckPointType.CHECK;

	public bool isCompleted;

	public event Action<GameObject> OnChecked;

	/// <summary>
	/// Not completed and hidden until SetActive.
	/// </summary>
	public void CheckReset()
	{
		isCompleted = false;
		gameObject.SetActive(false);
	}

	public void SetActive()
	{
		gameObject.SetActive(true);
	}

	void OnTriggerEnter(Collider other)
	{
		if (isCompleted || !other.CompareTag("Player"))
			return;
		gameObject.SetActive(false);
		if (OnChecked != null)
			OnChecked(other.gameObject);
	}
}
