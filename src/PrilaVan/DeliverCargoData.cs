/*
 * Carries a world position that DeliverCargo compares with its stored point.
 */
using UnityEngine;

namespace PrilaVan
{
	public class DeliverCargoData : IData
	{
		private Vector3 m_Position;

		public DeliverCargoData(Vector3 position)
		{
			m_Position = position;
		}

		public Vector3 Target()
		{
			return m_Position;
		}
	}
}
