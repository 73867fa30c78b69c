/*
 * Gives cutscene steps two callable actions: Teleport hides the player object, moves it to Target
 * and shows it again, and GetOnRoof shows dialog bubble 2/18.
 */
using System;
using UnityEngine;

namespace PrilaVan
{
	public class CutSceneStoargeTeleporter : MonoBehaviour
	{
		[SerializeField]
		private Transform Target;

		[Obfuscator.Attribute.DoNotRename]
		public void Teleport()
		{
			CharacterInfo player = PlayerController.I.PlayerTarget;
			player.gameObject.SetActive(false);
			player.transform.position = Target.position;
			player.gameObject.SetActive(true);
		}

		[Obfuscator.Attribute.DoNotRename]
		public void GetOnRoof()
		{
			MissionsDialogs.ShowBubble(2, 18, null, false);
		}
	}
}
