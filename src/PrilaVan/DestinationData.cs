/*
 * Position sent to Destination.Check. SetPosition overwrites it and returns the same instance, so
 * one object can be reused and chained.
 */
using UnityEngine;

namespace PrilaVan
{
	public class DestinationData : IData
	{
		public Vector3 m_Position;

		public DestinationData(Vector3 position)
		{
			m_Position = position;
		}

		public DestinationData()
		{
			m_Position = Vector3.zero;
		}

        public DestinationData SetPosition(Vector3 position)
        {
            m_Position = position;
            return this;
        }
    }
}
