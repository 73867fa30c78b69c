/*
 * Waypoint that completes when GetOutData reports leaving a vehicle: its target vehicle if one is
 * set, otherwise any vehicle.
 */
using UnityEngine;

namespace PrilaVan
{
	public class GetOut : SimpleWaypoint
	{
		[SerializeField] VehicleInfo m_Target;

		void Awake()
		{
			InitConditions();
		}

		public override void Check(IData data)
		{
			if (FailedCondition())
			{
				Failed();

				return;
			}

			GetOutData getOutData = data as GetOutData;

			if (getOutData == null)
			{
				return;
			}

			// if waypoint completed
			if (Condition())
			{
				// With no target, only a null car fails. With a target, the car must be that same
				// instance.
				if ((m_Target != null && getOutData.Car() == m_Target) ||
					(m_Target == null && getOutData.Car() != null))
				{
					Acivate();
				}
			}
		}

		public override Transform Target()
		{
			if (m_Target != null)
			{
				return m_Target.transform;
			}

			return null;
		}

		public override void SetCostilTarget(Transform target)
		{
			// Transforms without a VehicleInfo are ignored, and the current target is kept.
			VehicleInfo targetVehicleInfo = target.GetComponent<VehicleInfo>();

			if (targetVehicleInfo != null)
			{
				SetTarget(targetVehicleInfo);
			}
		}

		public void SetTarget(VehicleInfo car)
		{
			m_Target = car;
		}
	}
}
