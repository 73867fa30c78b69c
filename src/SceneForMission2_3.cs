/*
 * Moves the player to a marked position on Start and offers a fixed-name method that shows one
 * dialog bubble.
 */
using UnityEngine;
using PrilaVan;
using System;

public class SceneForMission2_3 : MonoBehaviour 
{
	[SerializeField] private Transform PlayerPosition;
	private void Start()
	{
		Tutorial.CharacterHelper.ChangeActivePlayerAfterRagdoll(PlayerPosition);
	}
	[Obfuscator.Attribute.DoNotRename]

	public void Dialog1()
	{
		MissionsDialogs.ShowBubble(1, 5);
	}
}
