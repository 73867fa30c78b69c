/*
 * Builds randomized OSMMissionInfo objects. StarterMisson sets the shared fields and rolls a timed
 * or untimed mode and a difficulty, then a per-type filler sets target count, timer, rewards and
 * text. The text is picked by StaticData.RUL. Most fillers derive mod = 1 + Difficulty/10,
 * multiply money by mod squared and divide time by mod, so harder timed missions pay more and
 * allow less time. GetCondition supplies the death predicate that OSMMissionControl passes to
 * kill-counting missions.
 */
using System;
using UnityEngine;

namespace OSM {
	public class OSMMissionGeneration{
		/// <summary>
		/// n is compared with mission type values; any other type returns null.
		/// </summary>
		public static Predicate<InfoAboutDeathUnit> GetCondition(int n)
		{
			switch (n)
			{
			case (int)OSMTypeMission.KillingPeople:
				{
					return delegate(InfoAboutDeathUnit arg) {
						// Counts a death when a Player-tagged killer without a VehicleInfo
						// component kills anything not tagged Player, so kills on foot.
						return arg.Killer != null && !arg.Victim.CompareTag("Player") && arg.Killer.GetComponent<VehicleInfo>() == null && arg.Killer.CompareTag("Player");
					};
				}
			case (int)OSMTypeMission.CrushTruck:
				{
					return delegate(InfoAboutDeathUnit arg) {
						// Checks instead whether the player is in a vehicle at the moment of the
						// death.
						return arg.Killer != null && !arg.Victim.CompareTag("Player") && PlayerController.I.VehicleControl.IsInVehicle() && arg.Killer.CompareTag("Player");
					};
				}
			}
			return null;
		}


		/// <summary>
		/// ID selects the filler; a type missing from the switch returns only the starter fields.
		/// </summary>
		public static OSMMissionInfo GetMissionFromInfo(OSMTypeMission ID, int GiverID)
		{
			OSMMissionInfo newInfo = StarterMisson((int)ID, GiverID);
			switch (ID)
			{
			case OSMTypeMission.Survival:
				{
					Survival(ref newInfo);
					break;
				}
			case OSMTypeMission.Courier:
				{
					Courier(ref newInfo);
					break;
				}
			case OSMTypeMission.StealingCars:
				{
					StealCar(ref newInfo);
					break;
				}
			case OSMTypeMission.KillingPeople:
				{
					Massacre(ref newInfo);
					break;
				}
			case OSMTypeMission.Rampage:
				{
					Rampage(ref newInfo);
					break;
				}
			case OSMTypeMission.CrushTruck:
				{
					CrashTruck(ref newInfo);
					break;
				}
			case OSMTypeMission.AutoRace:
				{
					Race(ref newInfo);
					break;
				}
			case OSMTypeMission.MotoRace:
				{
					Race(ref newInfo, true);
					break;
				}
			}
			return newInfo;
		}

		private static OSMMissionInfo StarterMisson(int ID, int giverid)
		{
			OSMMissionInfo newInfo = new OSMMissionInfo();
			newInfo.GiverID = giverid;
			newInfo.ID = (OSMTypeMission)ID;
			// The integer overload yields 0 or 1 before the cast.
			newInfo.TypeMissionMod = (OSMTypeMissionMod)UnityEngine.Random.Range(0, 2);
			// Difficulty is 0 to 10 when timed and 0 otherwise, so mod is 1 for untimed missions.
			newInfo.Difficulty = (newInfo.TypeMissionMod == OSMTypeMissionMod.Timed ? UnityEngine.Random.Range(0, 11) : 0);
			newInfo.Reward = new OSMReward();
			newInfo.State = OSMMissionState.Ready;
				
			return newInfo;
		}

		private static void Massacre(ref OSMMissionInfo newInfo)
		{
			newInfo.Giver = "X";
			newInfo.icon = OSMIconMission.Kill;
			newInfo.TypeMission = OSMTypeMission.KillingPeople;
			newInfo.IsTarget = true;
			bool Timed = newInfo.TypeMissionMod == OSMTypeMissionMod.Timed;
			// Yields 10, 15 or 20 kills.
			newInfo.TargetCount = UnityEngine.Random.Range(2, 5)*5;
			float mod = 1 + newInfo.Difficulty / 10f;
			// With Difficulty 10, mod is 2, so 15 kills pay 200*15*4 = 12000, and subTime is
			// 10/2*15 + 90 = 165 seconds.
			newInfo.Reward.AddReward("money", Mathf.CeilToInt(200 * newInfo.TargetCount * mod * mod));
			int subTime = Mathf.CeilToInt(10 / mod * newInfo.TargetCount) + 90;
			// Untimed missions get a zero timer, so the timer progress reads 0 for them.
			newInfo.TargetTimer = (Timed ? new TimeSpan(0, 0, subTime) : TimeSpan.Zero);
			newInfo.CurrentTimer = newInfo.TargetTimer;
			if (Timed)
				newInfo.Reward.AddReward("ammo_m16", newInfo.Difficulty * 2 + 10);
			bool rul = StaticData.RUL;
			newInfo.Name = (rul ? "Массовое убийство" : "Massacre");
			string tar = (rul ? "Убей " + newInfo.TargetCount + " человек" : "Kill " + newInfo.TargetCount + " people");
			newInfo.Description = tar + (Timed ? rul ? " за " + subTime +  " секунд" :" in " + subTime + " seconds" : string.Empty);
			newInfo.AddInfo = (rul ? "Убивай людей подручными средствами" : "Kill the people using improvised means");
		}

		private static void CrashTruck(ref OSMMissionInfo newInfo)
		{
			newInfo.Giver = "X";
			newInfo.icon = OSMIconMission.Kill;
			newInfo.TypeMission = OSMTypeMission.CrushTruck;
			newInfo.IsTarget = true;
			bool Timed = newInfo.TypeMissionMod == OSMTypeMissionMod.Timed;
			// Both bounds are included through the integer overload: 20 to 50 people.
			newInfo.TargetCount = UnityEngine.Random.Range(20, 51);
			float mod = 1 + newInfo.Difficulty / 10f;
			newInfo.Reward.AddReward("money", Mathf.CeilToInt(100 * newInfo.TargetCount * mod * mod));
			// With Difficulty 10 and 30 people, the mission pays 100*30*4 = 12000 and allows
			// 5/2*30 + 120 = 195 seconds.
			int subTime = Mathf.CeilToInt(5 / mod * newInfo.TargetCount) + 120;
			newInfo.TargetTimer = (Timed ? new TimeSpan(0, 0, subTime) : TimeSpan.Zero);
			newInfo.CurrentTimer = newInfo.TargetTimer;
			if (Timed)
				newInfo.Reward.AddReward("ammo_m16", newInfo.Difficulty * 5 + 10);
			bool rul = StaticData.RUL;
			newInfo.Name = (rul ? "Размажь их!" : "Road Monster!");
			string tar = (rul ? "Раздави  любым транспортом" + newInfo.TargetCount + " человек" : "Crush " + newInfo.TargetCount + " people using car");
			newInfo.Description = tar + (Timed ? rul ? " за " + subTime +  " секунд" :" in " + subTime + " seconds" : string.Empty);
			newInfo.AddInfo = (rul ? "Дави людей транспортом" : "Сrush people using auto");
		}

		private static void StealCar(ref OSMMissionInfo newInfo)
		{
			newInfo.Giver = "X";
			newInfo.TypeMission = OSMTypeMission.StealingCars;
			newInfo.icon = OSMIconMission.Car;
			newInfo.IsTarget = true;
			bool Timed = newInfo.TypeMissionMod == OSMTypeMissionMod.Timed;
			// One car is the goal; count only scales money and time.
			newInfo.TargetCount = 1;
			float mod = 1 + newInfo.Difficulty / 10f;
			// count is 30, 35 or 40; with mod 1 and count 35 the mission pays 3500 and allows 350
			// seconds.
			float count = UnityEngine.Random.Range(6, 9)*5;
			newInfo.Reward.AddReward("money", Mathf.CeilToInt(100 * count * mod * mod));
			int subTime = Mathf.CeilToInt(10 / mod * count);
			newInfo.TargetTimer = (Timed ? new TimeSpan(0, 0, Mathf.CeilToInt(10 / mod * count)) : TimeSpan.Zero);
			newInfo.CurrentTimer = newInfo.TargetTimer;
			if (Timed)
				newInfo.Reward.AddReward("ammo_m16", newInfo.Difficulty * 2 + 10);
			bool rul = StaticData.RUL;
			newInfo.Name = (rul ? "Угон транспорта" : "Vehicle Steal");
			string tar = (rul ? "Угони транспорт" : "Theft of the auto");
			// Both branches end with a period so the delivery sentence appended next reads as a
			// new sentence.
			newInfo.Description = tar + (Timed ? rul ? " за " + subTime +  " секунд." :" in " + subTime + " seconds." : ".");
			newInfo.Description += (rul ? " И доставь в пункт назначения" : " And deliver to the destination");
			newInfo.AddInfo = (rul ? "Угони транспорт" : "Theft of the auto");
		}

		private static void Survival(ref OSMMissionInfo newInfo)
		{
			newInfo.Giver = "X";
			newInfo.IsTarget = false;
			newInfo.TypeMission = OSMTypeMission.Survival;
			newInfo.icon = OSMIconMission.Cops;
			// Always timed, overriding the rolled mode, and the difficulty is rerolled 0 to 10 for
			// every mode.
			newInfo.TypeMissionMod = OSMTypeMissionMod.Timed;
			newInfo.Difficulty = UnityEngine.Random.Range(0, 11);
			// TargetCount is 2 to 5 and appears as the star level in the description.
			newInfo.TargetCount = UnityEngine.Random.Range(2, 6);
			// Gives 180 to 360 seconds; with Difficulty 5 and TargetCount 3 that is 270 seconds,
			// 810 money and 6*9 = 54 ammo.
			int subTime = 60 + Mathf.CeilToInt(18 * newInfo.Difficulty + 120);
			newInfo.TargetTimer = new TimeSpan(0, 0, subTime);
			newInfo.CurrentTimer = newInfo.TargetTimer;
			newInfo.Reward.AddReward("money", subTime * newInfo.TargetCount);
			newInfo.Reward.AddReward("ammo_m16", (newInfo.Difficulty + 1) * newInfo.TargetCount * newInfo.TargetCount);
			bool rul = StaticData.RUL;
			newInfo.Name = (rul ? "Прогулка под свинцовым дождём" : "It's raining lead");
			newInfo.Description = (rul ? "Продержись живым " + (int)subTime + " секунд при приследовании в " + newInfo.TargetCount + " звездах" :
				"Stay alive for " + subTime + " seconds under " + newInfo.TargetCount + "-star pursuit");
			newInfo.AddInfo = (rul ? "Переживи полицейскую облаву" : "Survive the manhunt");
		}

		private static void Courier(ref OSMMissionInfo newInfo)
		{
			newInfo.Giver = "X";
			newInfo.TypeMission = OSMTypeMission.Courier;
			newInfo.icon = OSMIconMission.Car;
			// Always timed, with its own difficulty roll.
			newInfo.TypeMissionMod = OSMTypeMissionMod.Timed;
			newInfo.Difficulty = UnityEngine.Random.Range(0, 11);
			newInfo.TargetCount = 1;
			float mod = 1 + newInfo.Difficulty / 10f;
			// Range(1, 2) returns 1, so count is 8; Difficulty 10 then pays 500*8*4 = 16000 and
			// allows 30 + 40 = 70 seconds.
			float count = UnityEngine.Random.Range(1, 2)*8;
			newInfo.Reward.AddReward("money", Mathf.CeilToInt(500 * count * mod * mod));
			int subTime = 30 + Mathf.CeilToInt(10 / mod * count);
			newInfo.TargetTimer = new TimeSpan(0, 0, subTime);
			newInfo.CurrentTimer = newInfo.TargetTimer;
			newInfo.Reward.AddReward("ammo_m16", newInfo.Difficulty * 2 + 10);
			bool rul =StaticData.RUL;
			newInfo.Name = (rul ? "Доставка" : "Courier Job");
			string tar = (rul ? "Найди автомобиль с грузом" : "Get the car witn cargo");
			newInfo.Description = tar + (rul ? " за " + subTime +  " секунд. Доставь в пункт назначения" :" in " + subTime + " seconds. Deliver it to the pickup point");
			newInfo.AddInfo = (rul ? "Доставь автомобиль с грузом" : "Deliver it to the pickup point");
		}

		private static void Rampage(ref OSMMissionInfo newInfo)
		{
			newInfo.Giver = "X";
			newInfo.TypeMission = OSMTypeMission.Rampage;
			newInfo.icon = OSMIconMission.Kill;
			newInfo.IsTarget = true;
			bool Timed = newInfo.TypeMissionMod == OSMTypeMissionMod.Timed;
			// 900 to 1399 damage.
			newInfo.TargetCount = UnityEngine.Random.Range(900, 1400);
			float mod = 1 + newInfo.Difficulty / 10f;
			// Integer division drops the remainder: 1000 damage at mod 1 pays 100000/82 = 1219.
			newInfo.Reward.AddReward("money", Mathf.CeilToInt(100 * newInfo.TargetCount * mod * mod)/(81+1));
			// TargetCount/32 is integer division first: 1000 damage gives 31, so 60 + 310 = 370
			// seconds.
			int subTime =  60 + Mathf.CeilToInt(10 / mod * (newInfo.TargetCount/32));
			newInfo.TargetTimer = (Timed ? new TimeSpan(0, 0, subTime) : TimeSpan.Zero);
			newInfo.CurrentTimer = newInfo.TargetTimer;
			if (Timed)
				newInfo.Reward.AddReward("ammo_m16", newInfo.Difficulty * 2 + 10);
			bool rul = StaticData.RUL;
			newInfo.Name = (rul ? "Буйство" : "Rampage");
			string tar = (rul ? "Нанеси " + newInfo.TargetCount + " урона" : "Inflict " + newInfo.TargetCount + " damage");
			newInfo.Description = tar + (Timed ? rul ? " за " + subTime +  " секунд" :" in " + subTime + " seconds" : string.Empty);
			newInfo.AddInfo = (rul ? "Наноси урон по любым целям" : "Inflict damage on any targets");
		}

		private static void Race(ref OSMMissionInfo newInfo, bool moto = false)
		{
			newInfo.Giver = "X";

			newInfo.TypeMission =  (moto ?  OSMTypeMission.MotoRace : OSMTypeMission.AutoRace);
			newInfo.icon = OSMIconMission.Race;
			newInfo.IsTarget = true;
			// Races are never timed, and the difficulty is rerolled 0 to 3.
			newInfo.TypeMissionMod = OSMTypeMissionMod.NoTimed;
			newInfo.Difficulty = UnityEngine.Random.Range(0, 4);
			bool WithLaps = newInfo.Difficulty >= 2;
			// Difficulty 0 or 1 gives 1 lap and 2 or 3 gives 2 laps; the lap count is only shown
			// when there are 2.
			int laps = newInfo.Difficulty/2 + 1;
			newInfo.TargetCount = laps;
			float mod = 1 + newInfo.Difficulty / 10f;
			// Difficulty 0 with one lap pays 10000.
			newInfo.Reward.AddReward("money", Mathf.CeilToInt(10000 * mod * mod *  Mathf.CeilToInt(
				laps
			)));
			bool rul = StaticData.RUL;
			newInfo.Name = (rul ? "Гонка" : "Race");
			string _laps = WithLaps ? rul ? " " + laps + " круга" :" " + laps + " laps" : string.Empty;
			newInfo.Description = (rul ? "Проедь по трассе" + _laps + " быстрее всех" : "Drive along a track" + _laps + " faster than all");
			newInfo.AddInfo = (rul ? "Выиграй гонку" : "Win the race");
		}
	}
}
