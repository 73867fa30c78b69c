/*
 * Mission scene setup that moves the player to a marked position on Start. Under fixed names it
 * exposes a FollowZed flag that can only be set, its setter, and a dialog bubble call.
 */
using UnityEngine;
using PrilaVan;
using System;


public class SceneForMission2_2 : MonoBehaviour 
{
	[SerializeField] private Transform PlayerPosition;
	
	private bool IsFollowZed;
	

	private void Start()
	{
		Tutorial.CharacterHelper.ChangeActivePlayerAfterRagdoll(PlayerPosition);
	}
	[Obfuscator.Attribute.DoNotRename]

	public bool FollowZed()
	{
		return IsFollowZed;
	}
	[Obfuscator.Attribute.DoNotRename]

	public void SetFollowZed()
	{
		IsFollowZed = true;
	}
	[Obfuscator.Attribute.DoNotRename]

	public void Dialog1()
	{
		MissionsDialogs.ShowBubble(1, 3);
	}
	
}
