/*
 * Carries a Transform to chase, as IData for waypoint Check calls.
 */
using UnityEngine;

namespace PrilaVan
{
	public class ChaseTargetData : IData
	{
		private Transform m_Target;

		public ChaseTargetData(Transform target)
		{
			m_Target = target;
		}

		public Transform Target()
		{
			return m_Target;
		}
	}
}
