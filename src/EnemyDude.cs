using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An enemy of the cover fight. It dies with the Healther on it or on its children and then raises
/// OnDeath. CoverSystem tells it the index of its line (HighLightInit) and lets the player pick it
/// while NumberFollow is the current line; HighLightMe marks it as picked.
/// </summary>
public class EnemyDude : MonoBehaviour
{
	/// <summary>
	/// The point aimed at.
	/// </summary>
	public Transform targetPos;

	public bool highlighted;

	public event UnityAction OnDeath;

	int line;

	bool dead;

	void Awake()
	{
		GetComponentInChildren<Healther>().OnDeath += Die;
	}

	public void HighLightInit(int lineIndex)
	{
		line = lineIndex;
		highlighted = false;
	}

	public int NumberFollow()
	{
		return line;
	}

	public void HighLightMe()
	{
		highlighted = true;
	}

	public bool IsDead()
	{
		return dead;
	}

	void Die(GameObject killer)
	{
		if (dead)
			return;
		dead = true;
		if (OnDeath != null)
			OnDeath();
	}
}
