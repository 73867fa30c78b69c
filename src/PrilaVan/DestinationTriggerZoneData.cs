/*
 * Carries a target GameObject as IData. SetPosition replaces it and returns the same instance, and
 * the parameterless constructor leaves it null.
 */
using UnityEngine;

namespace PrilaVan
{
	internal class DestinationTriggerZoneData : IData
	{
		public GameObject m_Target;

		public DestinationTriggerZoneData(GameObject target)
		{
			m_Target = target;
		}

		public DestinationTriggerZoneData()
		{
			m_Target = null;
		}

		public DestinationTriggerZoneData SetPosition(GameObject target)
		{
			m_Target = target;
			return this;
		}
	}
}
