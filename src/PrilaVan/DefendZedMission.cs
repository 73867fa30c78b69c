/*
 * Runs a mission in which the player covers the NPC originalZed with a sniper rifle. Start calms
 * the police, places Zed at zedStartPoint, makes him mortal, crouches him three frames later and
 * waits for the player to equip a sniper. Aiming the scope at Zed sets m_ZedSeen. The public
 * setter and query pairs form flags that outside steps set and poll to gate the sequence, while
 * Update passes the player's position to the current SimpleWaypoint on a timer. Completion,
 * failure or death unsubscribes the handlers, restores the police and destroys this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
	public class DefendZedMission : IMission
	{
		/// <summary>
		/// These static events are raised when a sniper becomes current (PlayerChooseWeapon), from
		/// SeeZed_OnActivation (PlayerSeeZed) and from AngryWave1on (ZedSetBomb). Because they are
		/// static, their subscribers are not tied to one mission instance.
		/// </summary>
		public static event Action PlayerChooseWeapon	;
		public static event Action PlayerSeeZed			;
		public static event Action ZedSetBomb			;

		[SerializeField]
		private CharacterInfo	originalZed;
		[SerializeField]
		private Transform		zedStartPoint;
		[SerializeField]
		private GameObject 		m_NPCHPBar;
		[SerializeField]
		private Transform		tpBack;

		/// <summary>
		/// Set to false by WaitTheSecondBefore, AngryWave1on and AngryWave2on, and set to true only
		/// when the LeterEditor delay runs out.
		/// </summary>
		private bool	waitSoldBool;

		private bool	m_ZedSeen; //Игрок посмотрел в прицел на Зэда
		/// <summary>
		/// Each flag in this group is only ever set to true by its matching setter and is never
		/// reset inside this class. Outside steps read it through its query method.
		/// </summary>
		private bool	zedCanGoBoxesBool;
		private bool	zedCanGoMineTanksBool;
		private bool	zedCanGoRunBool;
		private bool	zedInBoxesBool;
		private bool	zedMineTanksRightNowBool;
		private bool	angryWave1;
		private bool	angryWave2;
		private bool	zedEscapedBool;

		private DestinationData playerDestination = new DestinationData();

		#region Unity
		private void Start()
		{
			// Keeps Update idle until ProcessingEvents clears this flag at the end of its setup.
			IsMissionEnd = true;
			ProcessingEvents();
			#region police task
			SetPoliceStatusNormal();
			#endregion
			#region zed task
			ZedSetStartPosition();
			SetActiveZed(true);
			// Immortal is false, so Zed can die and trigger MissionFailedZedDead; ZedEscapedYay
			// turns immortality back on.
			SetHealthControll(false);
			StartCoroutine(ZedCoroutineSetup());
			#endregion
			#region weapon task
			Player.Info.Inventory.Weapons.ChangeCurrentWeapon += PlayerChooseWeapons;
			// The change event would not fire for a sniper that is already current, so the handler
			// is called directly here.
			if (Player.Info.Inventory.Weapons.CurrentWeapon.SUBTYPE == (int)WeaponsSubTypes.SNIPER)
			{
				PlayerChooseWeapons();
			}
			#endregion
		}

		private void OnApplicationQuit()
		{
			// lastClothIsExist is static, so it would otherwise keep its value past this instance.
			PlayerSeeZedAnalytics_OnCancelling();
			AngryWave2on_OnCancelling();
		}
		#endregion
   
		#region Analytics
		[Obfuscator.Attribute.DoNotRename]
		public void PlayerSeeZedAnalytics()
		{
			if(DefendZedMission.PlayerSeeZed != null)
			{
				DefendZedMission.PlayerSeeZed();
			}
		}
		public static void PlayerSeeZedAnalytics_OnCancelling()
		{
		}
		public static void ZedSetBombAnalytics()
		{
		}
		public static void ZedSetBombAnalytics_OnCancelling()
		{
		}
		[Obfuscator.Attribute.DoNotRename]
		public void ExpandRenderArea(bool cho)
		{
			// If cho is true, SetDistanceMode(2, 400) is called; if false, SetDistanceMode(0, 1).
			// ZedEscapedYay restores the false setting.
			OptimizeOnDistance.DisableRenderOnDistance.I.SetDistanceMode(cho ? 2 : 0, cho ? 400 : 1);
		}
		public static void AngryWave2on_OnCancelling()
		{
			lastClothIsExist = false;
		}
		#endregion

		#region Events
		private void PlayerChooseWeapons()
		{
			if (Player.Info.Inventory.Weapons.CurrentWeapon.SUBTYPE == (int)WeaponsSubTypes.SNIPER)
			{
				// The handler unsubscribes on the first sniper selection, so PlayerChooseWeapon is
				// raised once per mission.
				Player.Info.Inventory.Weapons.ChangeCurrentWeapon -= PlayerChooseWeapons;
				if (DefendZedMission.PlayerChooseWeapon != null)
				{
					DefendZedMission.PlayerChooseWeapon();
				}
			}
		}
		#endregion

		#region Tasks
		private IEnumerator ZedCoroutineSetup()
		{
			// Waits three frames before the crouch is applied.
			yield return null;
			yield return null;
			yield return null;
			SetCrouchStatus();
			yield break;
		}
		private void ZedSetStartPosition()
		{
			originalZed.transform.position = zedStartPoint.position;
			originalZed.transform.rotation = zedStartPoint.rotation;
		}
		private void SetActiveZed(bool active)
		{
			originalZed.gameObject.SetActive(active);
		}
		private void SetHealthControll(bool immortal)
		{
			originalZed.GetComponent<Healther>().Immortal = immortal;
		}
		private void SetCrouchStatus()
		{
			originalZed.MoveControl.IsCrouch = true;
		}
		[Obfuscator.Attribute.DoNotRename]
		public void ZedStandUp()
		{
			originalZed.MoveControl.IsCrouch = false;
		}

		private static ClothKinds lastCloth;
		private static bool lastClothIsExist;
		#endregion

		protected void ProcessingEvents()
		{
			base.EndInit();
			OnCompleteMission += EndOfMission;
			// Any failure, from player death or Zed's death, goes through this handler to
			// EndOfMission(false).
			OnMissionFailed += (GameObject o) => { EndOfMission(false); };
			originalZed.LifeControl.OnDeath += MissionFailedZedDead;
			PlayerController.I.ControlHealth.Healther.OnDeath += MissionFailedPlayerDead;
			Weapons.SniperRifleControl.I.OnTarget += PlayerModifySight;
			IsMissionEnd = false;
			MissionsDialogs.ShowBubble(2, 19, null, true);
			// StaticData.RUL picks the Russian text; otherwise the English text is used.
			TooltipShow(true, StaticData.RUL ? ("Достань винтовку и наведись на " + Z_a) : ("Get a sniper rifle and aim at " + Z_a));
			ExpandRenderArea(true);
			SetBlackList(true);
		}
		private void MissionFailedPlayerDead(GameObject go)
		{
			OnMissionFailed(go);
		}

		/// <summary>
		/// Called from ClearEvents at mission end. It activates the police event handler and allows
		/// up to 5 stars, starting from 0.
		/// </summary>
		private void SetPoliceStatus()
		{
			FMPoliceController.SetSpawnStopAll(true);
			FMPoliceTraffic.StopPoliceEvent(true);
			EventsHandlerPolice.I.Active(true);
			ControllerMiscPolice.I.MaxStar = 5;
			ControllerMiscPolice.I.MinStar = 0;
			ControllerMiscPolice.I.Stars = 0;
		}
		/// <summary>
		/// Called at Start. It despawns and destroys all existing police and police traffic, caps
		/// the stars at 0 and deactivates the police event handler for the mission.
		/// </summary>
		private void SetPoliceStatusNormal()
		{
			FMPoliceController.SetSpawnStopAll(false);
			FMPoliceTraffic.StopPoliceEvent(false);
			FMPoliceController.DespawnAllControllers();
			FMPoliceTraffic.DestroyAll();
			ControllerMiscPolice.I.MaxStar = 0;
			ControllerMiscPolice.I.MinStar = 0;
			ControllerMiscPolice.I.Stars = 0;
			EventsHandlerPolice.I.Active(false);
		}

		#region Logick
		/// <summary>
		/// Compares each scope raycast hit against the first Rigidbody among Zed's children. The
		/// first match unsubscribes, hides the tooltip and shows bubble 2/20, and m_ZedSeen keeps
		/// later matches in the same array from repeating this.
		/// </summary>
		private void PlayerModifySight(RaycastHit[] hits)
		{
			Rigidbody rb = originalZed.GetComponentInChildren<Rigidbody>();
			for (int i = 0; i < hits.Length; i++)
			{
				if (hits[i].rigidbody == (rb))
				{
					if (!m_ZedSeen)
					{
						Weapons.SniperRifleControl.I.OnTarget -= PlayerModifySight;
						m_ZedSeen = true;
						TooltipShow(false);
						MissionsDialogs.ShowBubble(2, 20, null, true);
					}
				}
			}
		}

		private void SetBlackList(bool show)
		{
			if(show)
			{
				// Instantiates a new HP bar from the prefab on each call with true, binds it to
				// Zed and attaches it as the arrow's unique target 2 units above him.
				RectTransform rectTransform = Instantiate(m_NPCHPBar).GetComponent<RectTransform>();
				rectTransform.GetComponent<NPCHPBar>().Set(originalZed.GO);
				CheckPointArrow.Instance.SetUniqueTarget(originalZed.TF, rectTransform, new Vector3(0, 2f, 0));
			}
			else
			{
				CheckPointArrow.Instance.DestroyUniqueTarget();
			}
		}

		[Obfuscator.Attribute.DoNotRename]
		public bool HaveISeenZed()
		{
			return m_ZedSeen;
		}

		private void PlayerEndMission()
		{
			// Moves the player's current control object to the tpBack pose.
			Player.CurrentObjectPlayerControl.position = tpBack.position;
			Player.CurrentObjectPlayerControl.rotation = tpBack.rotation;
		}

		protected void EndOfMission(bool completed)
		{
			if (completed)
			{

			}
			else
			{
				// On failure the sniper scope is forced off.
				Weapons.SniperRifleControl.I.State = Weapons.SniperControlState.Off;
			}
			IsMissionEnd = true;
			ClearEvents();
			Destroy(gameObject);
		}
		private void ClearEvents()
		{
			Weapons.SniperRifleControl.I.OnTarget -= PlayerModifySight;
			Player.Info.Inventory.Weapons.ChangeCurrentWeapon -= PlayerChooseWeapons;
			originalZed.LifeControl.OnDeath -= MissionFailedZedDead;
			PlayerController.I.ControlHealth.Healther.OnDeath -= MissionFailedPlayerDead;
			// Hands police control back to the game; see SetPoliceStatus.
			SetPoliceStatus();
			ResetLocalWaypoint();
			TooltipShow(false);
			SetBlackList(false);
		}
		private void MissionFailedZedDead(GameObject deadObject)
		{
			// Fades to black over 2 seconds. The callback then deactivates Zed, teleports the
			// player back, fades in and reports the failure, which also runs EndOfMission(false)
			// through the handler added in ProcessingEvents.
			BlackScreen.Instance.Show(2f, () => { PlayerSeeZedAnalytics_OnCancelling(); AngryWave2on_OnCancelling(); SetActiveZed(false); PlayerEndMission(); BlackScreen.Instance.Hide(2f, null, false); IsMissionEnd = true; OnMissionFailed(originalZed.gameObject); Destroy(gameObject); }, false);
			// Unsubscribes at once so that another death event during the fade cannot start a
			// second failure sequence.
			originalZed.LifeControl.OnDeath -= MissionFailedZedDead;
		}
		#endregion

		[Obfuscator.Attribute.DoNotRename]
		public void SeeZed_OnActivation()
		{
			PlayerSeeZedAnalytics();
			SetBlackList(true);
			TooltipShow(true, StaticData.RUL ? "Сними охрану у ящиков" : "Kill enemy guards near the boxes");
		}
		private void AngryWave1on_OnActivation()
		{
			MissionsDialogs.ShowBubble(2, 21, null, true);
			TooltipShow(true, StaticData.RUL ? "Убери подкрепление охранников" : "Kill enemy guards");
		}
		[Obfuscator.Attribute.DoNotRename]
		public void WaitAfterMission_OnActivation()
		{
			SetBlackList(false);
			TooltipShow(false);
		}

		private void Update()
		{
			if (IsMissionEnd)
			{
				return;
			}
			// Each time m_CheckTimer expires, the player's position is checked against the current
			// waypoint and the timer restarts. The same DestinationData instance is reused for
			// every check.
			if(m_CheckTimer.UpdateAndCheckEnd())
			{
				SimpleWaypoint point = GetCurrentTask();
				if(point != null)
				{
					point.Check(playerDestination.SetPosition(Player.CurrentObjectPlayerControl.position));
				}
				m_CheckTimer.Reset();
			}
		}

		[Obfuscator.Attribute.DoNotRename]
		public void WaitTheSecondBefore(float time)
		{
			waitSoldBool = false;
			// Each call starts its own coroutine, so overlapping calls can each set the flag true
			// after their own delay.
			StartCoroutine(LeterEditor(time));
		}
		private IEnumerator LeterEditor(float time)
		{
			yield return new WaitForSeconds(time);
			waitSoldBool = true;
			yield break;
		}

		[Obfuscator.Attribute.DoNotRename]
		public bool WaitSoldBool()
		{
			return waitSoldBool;
		}

		[Obfuscator.Attribute.DoNotRename]
		public void ZedCanGoBoxesYay()
		{
			zedCanGoBoxesBool = true;
		}
		[Obfuscator.Attribute.DoNotRename]
		public bool ZedCanGoBoxes()
		{
			return zedCanGoBoxesBool;
		}

		[Obfuscator.Attribute.DoNotRename]
		public void ZedCanGoMineTanksYay()
		{
			TooltipShow(false);
			zedCanGoMineTanksBool = true;
		}
		[Obfuscator.Attribute.DoNotRename]
		public bool ZedCanGoMineTanks()
		{
			return zedCanGoMineTanksBool;
		}

		[Obfuscator.Attribute.DoNotRename]
		public void ZedCanGoRunYay()
		{
			zedCanGoRunBool = true;
		}
		[Obfuscator.Attribute.DoNotRename]
		public bool ZedCanGoRun()
		{
			return zedCanGoRunBool;
		}

		[Obfuscator.Attribute.DoNotRename]
		public void ZedInBoxesYay()
		{
			zedInBoxesBool = true;
			TooltipShow(true, StaticData.RUL ? "Сними охрану у цистерн." : "Kill enemy guards near the cistern.");
		}
		[Obfuscator.Attribute.DoNotRename]
		public bool ZedInBoxes()
		{
			return zedInBoxesBool;
		}

		[Obfuscator.Attribute.DoNotRename]
		public void ZedMineTanksRightNowYay()
		{
			zedMineTanksRightNowBool = true;
		}
		[Obfuscator.Attribute.DoNotRename]
		public bool ZedMineTanksRightNow()
		{
			return zedMineTanksRightNowBool;
		}

		[Obfuscator.Attribute.DoNotRename]
		public void AngryWave1on()
		{
			AngryWave1on_OnActivation();
			angryWave1 = true;
			// Clears the wait flag, so a step that waits has to call WaitTheSecondBefore again.
			waitSoldBool = false;
			if (DefendZedMission.ZedSetBomb != null)
			{
				DefendZedMission.ZedSetBomb();
			}
		}
		[Obfuscator.Attribute.DoNotRename]
		public bool AngryWave1()
		{
			return angryWave1;
		}

		[Obfuscator.Attribute.DoNotRename]
		public void AngryWave2on()
		{
			angryWave2 = true;
			waitSoldBool = false;
		}
		[Obfuscator.Attribute.DoNotRename]
		public bool AngryWave2()
		{
			return angryWave2;
		}

		[Obfuscator.Attribute.DoNotRename]
		public void ZedEscapedYay()
		{
			zedEscapedBool = true;
			// Restores the normal render distance and makes Zed immortal, so his death can no
			// longer fail the mission.
			ExpandRenderArea(false);
			SetHealthControll(true);
		}
		[Obfuscator.Attribute.DoNotRename]
		public bool ZedEscaped()
		{
			return zedEscapedBool;
		}
	}
}
