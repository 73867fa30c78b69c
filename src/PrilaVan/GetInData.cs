/*
 * Carries the vehicle that GetIn compares with its own target.
 */
using UnityEngine;

namespace PrilaVan
{
	public class GetInData : IData
	{
		private VehicleInfo m_Car;

		public GetInData(VehicleInfo car)
		{
			m_Car = car;
		}

		public VehicleInfo Car()
		{
			return m_Car;
		}
	}
}
