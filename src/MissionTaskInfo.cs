using System;
using UnityEngine;

public struct MissionTaskInfo
{
	// Fields
	public int ID;
	
	public string Name;
	
	public string Description;
	
	/// <summary>
	/// Timer and PercentProgress are strings, while Progress and TimerProgress below hold the
	/// floats.
	/// </summary>
	public string Timer;
	
	public string PercentProgress;
	
    // icon
	public int icon;
	// giver
	public string Giver;
    // reward
    public string[] Reward;

	// current task complete
	public float Progress;
	
	// timer task complete
	public float TimerProgress;
	// Timed
	public bool Timed;
}
