/*
 * Carries the vehicle that GetOut checks; a null car never completes GetOut.
 */
using UnityEngine;

namespace PrilaVan
{
	public class GetOutData : IData
	{
		private VehicleInfo m_Car;

		public GetOutData(VehicleInfo car)
		{
			m_Car = car;
		}

		public VehicleInfo Car()
		{
			return m_Car;
		}
	}
}
