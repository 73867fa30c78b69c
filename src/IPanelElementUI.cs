/*
 * Base for panels that report each change of their shown state through OnActive. SetPanelElement
 * assigns the index, runs Init once and applies the state. Unity's enable and disable callbacks go
 * through Active, so outside SetActive calls are reported too.
 */
using UnityEngine;
using System;
using Obfuscator.Attribute;

public abstract class IPanelElementUI : MonoBehaviour
{
	[HideInInspector] public int ID;
	public int Priority;

	private bool _pauseElementInit = false;
	protected int isActive = -1;

	public event Action<int, bool> OnActive;

	public bool IsActive => isActive == 1;

	[DoNotRename]
	public void Active(bool state)
	{
		// IsActive is true only for 1, so a panel still at -1 ignores Active(false).
		if (IsActive == state) return;

		isActive = state ? 1 : 0;

		gameObject.SetActive(state);

		OnActive?.Invoke(ID, state);

	}

	public virtual void Init()
	{

	}

	public void SetPanelElement(int id, bool activity)
	{
		ID = id;
		if (!_pauseElementInit)
		{
			Init();
			_pauseElementInit = true;
		}
		Active(activity);
	}

	protected virtual void Disable() { }

	protected virtual void Enable() { }

	void OnDisable()
	{
		Disable();
		if (IsActive)
			Active(false);
	}
	void OnEnable()
	{
		Enable();
		if (!IsActive)
			Active(true);
	}

}
