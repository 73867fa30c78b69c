/*
 * After StartSpawning is called, activates the listed bot missions one at a time in list order,
 * one each time the timer built in Start runs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
	public class SpawnerMiniMission : MonoBehaviour
	{
		private bool IsStart;

		private int m_Index;

		[SerializeField]
		private float m_Timer;

		[SerializeField]
		private List<IBotMission> m_Missions;

		private MasterTimer m_MTTimer;

		private void Start()
		{
			m_MTTimer = new MasterTimer(m_Timer, m_Timer, 1f);
		}

		public void StartSpawning()
		{
			IsStart = true;
		}

		private void Update()
		{
			if (!IsStart)
			{
				return;
			}
			if (m_MTTimer.UpdateAndCheckEnd())
			{
				// Once m_Index reaches the list count, the timer keeps cycling but activates
				// nothing; with three missions, the fourth cycle does nothing.
				if (m_Index + 1 <= m_Missions.Count)
				{
					m_Missions[m_Index++].gameObject.SetActive(true);
				}
				m_MTTimer.AAANNNNAME_NO_TIMERSSSSS();
			}
		}
	}
}
