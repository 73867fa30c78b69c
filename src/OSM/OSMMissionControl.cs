/*
 * Tracks at most one running mission in a static field and turns its Change and ChangeState
 * callbacks into static events that other code subscribes to. StartMission builds the mission
 * object from the info's TypeMission, hooks the callbacks and begins it. CheckState reacts to end
 * states by unhooking and clearing the mission, paying rewards on success, then raising the
 * outcome event and MissionEnd. GetInfoFromCurrentTask copies the running mission into a display
 * struct and records the giver ID that RestartMission later reports.
 */
using System;
using UnityEngine;

namespace OSM {
	public class OSMMissionControl : MonoBehaviour
	{
		public static event Action<OSMMissionInfo> MissionUpdate;
		public static event Action<OSMMissionInfo> MissionStart;
		public static event Action MissionEnd;
		public static event Action<OSMMissionInfo> MissionComplete;
		public static event Action MissionFail;
		public static event Action MissionCancel;
		public static event Action MissionPreStart;
		public static event Action<OSMMissionInfo> MissionChangeState;
		public static event Action<int> MissionRestart;

		/// <summary>
		/// The events and fields are static and outlive this component, so clearing them here keeps
		/// handlers from a destroyed scene from being called by a later mission.
		/// </summary>
		void OnDestroy ()
		{
			MissionInstance = null;
			MissionComplete = null;
			MissionUpdate = null;
			MissionStart = null;
			MissionEnd = null;
			MissionCancel = null;
			MissionFail = null;
			MissionChangeState = null;
		}

		/// <summary>
		/// Null when idle and after any Complete, Fail or Cancel, because DestroyEvents clears it;
		/// StartMission overwrites it.
		/// </summary>
		private static OneShotMission MissionInstance;

		/// <summary>
		/// Only GetInfoFromCurrentTask sets this, so it holds the giver of the last mission whose
		/// info was read while in the Start state.
		/// </summary>
		private static int LastGiverID;

		public static bool CheckIsTask
		{
			get{ return (MissionInstance != null ? MissionInstance.Info.State == OSMMissionState.Start : false);}
		}

		/// <summary>
		/// Returns false and leaves info untouched when there is no mission or its state is not
		/// Start.
		/// </summary>
		public static bool GetInfoFromCurrentTask(ref MissionTaskInfo info)
		{
			if (MissionInstance != null)
			{
				OSMMissionInfo inf = MissionInstance.Info;
				if (inf.State == OSMMissionState.Start)
				{
					info.ID = (int)inf.ID;
					info.icon = (int)inf.icon;
					info.Name = inf.Name;
					info.Giver = inf.Giver;
					LastGiverID = inf.GiverID;
					info.Description = inf.Description;
					// Only the amounts are kept, in dictionary order, so money 3000 and ammo_m16
					// 14 become {"3000", "14"}.
					int c = inf.Reward.Rewards.Count;
					info.Reward = new string[c];
					if (c > 0)
					{
						int i = 0;
						foreach(string s in inf.Reward.Rewards.Keys)
						{
							info.Reward[i] = inf.Reward.Rewards[s].ToString();
							i++;
						}
					}
					// Kill and damage missions count up to TargetCount, so 7 of 20 gives 0.35.
					info.Progress = (float)inf.CurrentCount / (float)inf.TargetCount;
					info.Timed = inf.TypeMissionMod == OSMTypeMissionMod.Timed;
					if (inf.TypeMissionMod == OSMTypeMissionMod.Timed)
					{
						info.Timer = OSMTimeController.GetStringFromTimeSpane(inf.CurrentTimer);
						// CurrentTimer starts equal to TargetTimer and is counted down, so this
						// falls from 1 toward 0; a zero target gives 0 instead of dividing by
						// zero.
						info.TimerProgress = (inf.TargetTimer.TotalSeconds == 0 ? 0 : (float)(inf.CurrentTimer.TotalSeconds / inf.TargetTimer.TotalSeconds));
					}
					return true;
				}
				else
					return false;

			}
			else
				return false;
		}

		public static void StartMission(OSMMissionInfo info)
		{
			if (MissionPreStart != null)
				MissionPreStart();

			switch (info.TypeMission)
			{
			case OSMTypeMission.KillingPeople:
				{
					// KillingPeople and CrushTruck share one class and differ only by the
					// predicate, looked up by ID, which StarterMisson sets from the mission type.
					MissionInstance = new OSMMissionKillingPeople(info, OSMMissionGeneration.GetCondition((int)info.ID));
					break;
				}
			case OSMTypeMission.CrushTruck:
				{
					MissionInstance = new OSMMissionKillingPeople(info, OSMMissionGeneration.GetCondition((int)info.ID));
					break;
				}
			case OSMTypeMission.StealingCars:
				{
					MissionInstance = new OSMMissionCarSteal(info);
					break;
				}
			case OSMTypeMission.Survival:
				{
					MissionInstance = new OSMMissionChaosWalker(info);
					break;
				}
			case OSMTypeMission.Courier:
				{
					MissionInstance = new OSMMissionCheckPoints(info);
					break;
				}
			case OSMTypeMission.Rampage:
				{
					MissionInstance = new OSMMissionRampage(info);
					break;
				}
			case OSMTypeMission.AutoRace:
				{
					MissionInstance = new OSMMissionRace(info, CategoryVehicle.CAR);
					break;
				}
			case OSMTypeMission.MotoRace:
				{
					MissionInstance = new OSMMissionRace(info, CategoryVehicle.MOTORCYCLE);
					break;
				}
			}
			// Hooked before BeginMission so that changes raised while starting already reach
			// ResendUpdate and CheckState.
			MissionInstance.Change += ResendUpdate;
			MissionInstance.ChangeState += CheckState;
			MissionInstance.BeginMission();
		}


		/// <summary>
		/// Needs a running mission. It cancels it, then passes LastGiverID to MissionRestart
		/// listeners.
		/// </summary>
		public static void RestartMission()
		{
			MissionInstance.CancelMission();
			if (MissionRestart != null)
				MissionRestart(LastGiverID);
			OSMQuestGiverControl.m_QuestGiverExited();
		}

		public static void CancelMission(){
			MissionInstance.CancelMission();
		}

		static void ResendUpdate ()
		{
			if (MissionInstance == null)
				return;
			if (MissionUpdate != null)
				MissionUpdate(MissionInstance.Info);
		}

		/// <summary>
		/// Terminal branches call DestroyEvents first so no further callbacks arrive; the local
		/// info stays usable afterwards.
		/// </summary>
		static void CheckState ()
		{
			OSMMissionInfo info = MissionInstance.Info;

			//для квеста отдельные ивенты сделаны
			if (MissionChangeState != null)
				MissionChangeState(info);

			if (info.State == OSMMissionState.Complete) {
				DestroyEvents ();
				// The indexer throws if "money" is missing; every generator in
				// OSMMissionGeneration adds it.
				int cash = info.Reward.Rewards ["money"];
				// show user info
				MiniKostilMissionController.I.MissionUI.Completed.Set (cash, 0);
				// Pays out before MissionComplete listeners run.
				info.Reward.Get ();

				// activate custom action if needed
				if (MissionComplete != null)
					MissionComplete (info);

				if (MissionEnd != null)
					MissionEnd ();
				AdGenerator.ShowAd (false);
			} else if (info.State == OSMMissionState.Fail) {
				DestroyEvents ();

				MiniKostilMissionController.I.MissionUI.Failed.Set (string.Empty);

				if (MissionFail != null)
					MissionFail ();

				if (MissionEnd != null)
					MissionEnd ();
			} else if (info.State == OSMMissionState.Cancel) {
				DestroyEvents ();

				if (MissionCancel != null)
					MissionCancel ();

				if (MissionEnd != null)
					MissionEnd ();
			} else if (info.State == OSMMissionState.Start) {
				
				// Start keeps the hooks, because the mission is still running.
				if (MissionStart != null)
					MissionStart (MissionInstance.Info);
			}
		}

		static void DestroyEvents ()
		{
			MissionInstance.Change -= ResendUpdate;
			MissionInstance.ChangeState -= CheckState;
			MissionInstance = null;
		}

		static OSMTypeMission Mission;

		/// <summary>
		/// Random.Range with ints excludes the maximum, so each index is equally likely; an empty
		/// array makes the index 0 and the lookup throws.
		/// </summary>
		public static OSMMissionInfo GetRandom (int GiverID, OSMTypeMission[] InMissions)
		{
			int n = UnityEngine.Random.Range (0, InMissions.Length);
			Mission = InMissions [n];
			return OSMMissionGeneration.GetMissionFromInfo (Mission, GiverID);
		}
	}
}
