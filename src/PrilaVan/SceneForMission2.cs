/*
 * Prepares a mission scene. On Start it moves the player to a marked position, stops traffic
 * spawning, clears police and walkers, and raises the static PlayerDriveTommy event. The remaining
 * public methods keep fixed names and are reached from outside code. They show a dialog bubble, or
 * set and read two flags that can only be switched on.
 */
using UnityEngine;
using System;

namespace PrilaVan
{
	public class SceneForMission2 : MonoBehaviour 
	{
		[SerializeField] private Transform PlayerPosition;
		[SerializeField] private Transform TommyPosition;

		public static event Action PlayerDriveTommy;
		
		private bool m_IsTommyRun;
		private bool m_IsJZRun;

		private void Start()
		{
			Tutorial.CharacterHelper.ChangeActivePlayerAfterRagdoll(PlayerPosition);
			TSTrafficSpawner.I.SetSpawning(false, true);
			
			FMPoliceController.DespawnAllControllers();
			FMPoliceTraffic.DestroyAll();
			FMPoliceController.DespawnAllControllers();
			FMPoliceTraffic.DestroyAll();
			WalkerMetaController.I.IsSpawningOnDistance = false;
			WalkerMetaController.I.IsDespawningOnDistance = false;
			WalkerMetaController.I.DespawnDeativateWalkers();
			
			// The null check skips the event when nothing has subscribed to it.
			if(PlayerDriveTommy != null)
			{
                PlayerDriveTommy.Invoke();
			}
		}
		[Obfuscator.Attribute.DoNotRename]

		public void Dialog1()
		{
			MissionsDialogs.ShowBubble(1, 2);
		}
		[Obfuscator.Attribute.DoNotRename]

		public bool IsTommyRun()
		{
			return m_IsTommyRun;
		}
		[Obfuscator.Attribute.DoNotRename]

		public void SetTommyRun()
		{
			// The flag only ever goes from false to true, and nothing here resets it.
			m_IsTommyRun = true;
		}
		[Obfuscator.Attribute.DoNotRename]

		public bool IsJZRun()
		{
			return m_IsJZRun;
		}
		[Obfuscator.Attribute.DoNotRename]

		public void SetJZRun()
		{
			m_IsJZRun = true;
		}
		
	}
}
