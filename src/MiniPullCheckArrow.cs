/*
 * Pools canvas arrow objects. Get reuses a free arrow or instantiates the "CheckPointArrow" prefab
 * under ParentArrows with the set scale, then records it as used. PushFree and FreeAllActive hide
 * arrows and move them back to the free list. SetActive only toggles the visibility of used arrows
 * and leaves both lists unchanged. Disabling the component hides the used arrows, and destroying
 * it destroys every pooled arrow object.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniPullCheckArrow : MonoBehaviour
{
	/// <summary>
	/// родительский объект на канвасе для стрелок (указателей) до точек
	/// </summary>
	[SerializeField]
	private RectTransform ParentArrows;
	/// <summary>
	/// масштаб стрелки (если она маленькая или наоборот гигантская)
	/// </summary>
	[SerializeField]
	private Vector3 Scale = Vector3.one;
	/// <summary>
	/// пул неактивных
	/// </summary>
	List<RectTransform> pullFreeArrows = new List<RectTransform>();
	/// <summary>
	/// пул активных
	/// </summary>
	List<RectTransform> pullUsedArrows = new List<RectTransform>();

	public RectTransform Get()
	{
		RectTransform tmpRect;
		if (pullFreeArrows.Count == 0)
		{
			GameObject obj = Instantiate(PrefabsData.Get("CheckPointArrow"));
			tmpRect = obj.GetComponent<RectTransform>();
			tmpRect.SetParent(ParentArrows);
			tmpRect.localScale= Scale;
		}
		else
		{
			// Takes index 0, so free arrows are reused in the order they were returned.
			tmpRect = pullFreeArrows[0];
			pullFreeArrows.RemoveAt(0);
		}

		tmpRect.gameObject.SetActive(true);
		pullUsedArrows.Add(tmpRect);
		return tmpRect;
	}
	public void PushFree(RectTransform rectTransform)
	{
		rectTransform.gameObject.SetActive(false);

		pullUsedArrows.Remove(rectTransform);
		pullFreeArrows.Add(rectTransform);
	}
	public void FreeAllActive()
	{
		RectTransform tmpX;
		// Walks backwards so RemoveAt(i) does not shift entries not yet visited.
		for (int i = pullUsedArrows.Count - 1; i >= 0; i--)
		{
			tmpX = pullUsedArrows[i];
			tmpX.gameObject.SetActive(false);

			pullUsedArrows.RemoveAt(i);
			pullFreeArrows.Add(tmpX);
		}
	}
	public void SetActive(bool state)
	{
		foreach (var item in pullUsedArrows)
			if (item)
				item.gameObject.SetActive(state);
	}
	public void ClearAll()
	{
		int i;
		for (i = 0; i < pullUsedArrows.Count; i++)
			if (pullUsedArrows[i])
				Destroy(pullUsedArrows[i].gameObject);
		for (i = 0; i < pullFreeArrows.Count; i++)
			if (pullFreeArrows[i])
				Destroy(pullFreeArrows[i].gameObject);

		pullUsedArrows.Clear();
		pullFreeArrows.Clear();
	}

	private void OnDisable()
	{
		SetActive(false);
		
	}
	private void OnDestroy()
	{
		ClearAll();
	}
}
