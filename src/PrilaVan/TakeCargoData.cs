/*
 * Carries a target Transform as IData for waypoint Check calls.
 */
using UnityEngine;

namespace PrilaVan
{
	public class TakeCargoData : IData
	{
		private Transform m_Target;

		public TakeCargoData(Transform target)
		{
			m_Target = target;
		}

		public Transform Target()
		{
			return m_Target;
		}
	}
}
