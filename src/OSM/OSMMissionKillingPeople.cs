using System;
using UnityEngine;

namespace OSM {
	/// <summary>
	/// Counts deaths accepted by Conditions. Fails when the timer runs out or the player dies.
	/// </summary>
	public class OSMMissionKillingPeople : OSMMissionTemplate
	{
		//прописываем условия для успеха квеста
		private Predicate<InfoAboutDeathUnit> Conditions;
		//если квест соответствует условиям, то обновляем состояния
		private void OnDeadUnit(object gm_ob, DamageArgs da)
		{
			InfoAboutDeathUnit deadUnitInfo = new InfoAboutDeathUnit();
			// The death sender must be a MonoBehaviour; any other sender throws here.
			deadUnitInfo.Victim = (gm_ob as MonoBehaviour).gameObject;
			deadUnitInfo.Killer = da.Owner == null ? null : da.Owner.GameObj;

			// Conditions comes from GetCondition, which is non-null only for the two types routed
			// to this class.
			if (Conditions.Invoke(deadUnitInfo)) {
				Info.CurrentCount++;
				// The update goes out before Complete, so listeners see the final count.
				InvokeChange ();
				if (Info.CurrentCount >= Info.TargetCount)
					m_Complete ();
			}
		}

		//создаем собственно квест, формируем условия в делегате
		public OSMMissionKillingPeople(OSMMissionInfo _info, Predicate<InfoAboutDeathUnit> Conditions)
		{
			Info = _info;
			this.Conditions = Conditions;
		}

		//стартуем квест и подписываемся на событие о том, что юнит умер
		protected override void m_Start()
		{
			if (Info.TypeMissionMod == OSMTypeMissionMod.Timed)
			{
				OSMTimeController.I.StartTimer(Info.CurrentTimer, false);
				OSMTimeController.I.TimedEvent += TimerTik;
			}

			Healther.GlobalDeath += OnDeadUnit;
			Player.Info.LifeControl.OnDeath += ControlOnDeath;
			InvokeChange ();
		}

		private void TimerTik (TimeSpan newTime)
		{
			Info.CurrentTimer = newTime;
			InvokeChange();
			// <= rather than == also catches a tick that overshoots zero.
			if(Info.CurrentTimer.TotalSeconds <= 0)
			{
				m_Fail();
			}
		}

		protected override void Cancel()
		{
			// Mirrors every subscription made in m_Start, using the same Timed check.
			Healther.GlobalDeath -= OnDeadUnit;
			Player.Info.LifeControl.OnDeath -= ControlOnDeath;
			if (Info.TypeMissionMod == OSMTypeMissionMod.Timed)
			{
				OSMTimeController.I.StopTimer();
				OSMTimeController.I.TimedEvent -= TimerTik;
			}
		}

		private void ControlOnDeath (GameObject obj)
		{
			m_Fail ();
		}
	}
}
