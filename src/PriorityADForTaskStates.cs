/*
 * Maps task states to ad settings. Initialise keys the serialized entries by state, keeps the
 * first entry for a repeated state and releases the array. TryShowAd shows an ad only for an
 * active entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PriorityADForTaskStates
{
	private Dictionary<int,LocalValuePair> dict;
	
	[SerializeField] private LocalValuePair[] AdType;

	public void TryShowAd(int stateFlag)
	{
		LocalValuePair item;
		if (dict.TryGetValue(stateFlag,out item))
		{
			if (!item.Active) return;
			
			AdGenerator.ShowAnyAd(item.Force,(int)item.Priority, null);
		}
	}

	/// <summary>
	/// Must run before TryShowAd, which reads dict.
	/// </summary>
	public void Initialise()
	{
		dict = new Dictionary<int, LocalValuePair>(AdType.Length);
		for (int i = 0; i < AdType.Length; i++)
		{
			if (dict.ContainsKey((int)AdType[i].State)) continue;
			
			dict.Add((int)AdType[i].State, AdType[i]);
		}

		AdType = null;
	}

	[Serializable]
	protected class LocalValuePair
	{
		public TaskDefStates State;
		public TypeAD Priority;
		public bool Force;
		public bool Active = true;
	}
	public enum TypeAD
	{
		Any = -1,
		Interstitial = 0,
		Reward = 1,
	}
}
