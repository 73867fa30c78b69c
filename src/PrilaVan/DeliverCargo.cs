/*
 * Waypoint that completes when a delivered position lies within a fixed radius of where this
 * object stood at Awake. It reacts only to DeliverCargoData.
 */
using UnityEngine;


namespace PrilaVan
{
	public class DeliverCargo : SimpleWaypoint
	{
		[SerializeField] Transform m_Target;
		Vector3 m_TargetPosition;
		Transform m_Me;

		[Tooltip("Radius Waypoint")]
		[SerializeField] float m_Radius = 2.0f;
		float m_SqrRadius = 2.0f;

		void Awake()
		{
			m_Me = transform;
			// The position is captured once, so moving this object later does not move the point
			// it checks against.
			m_TargetPosition = m_Me.position;
			m_SqrRadius = m_Radius * m_Radius;

			InitConditions();
		}

		public override void Check(IData data)
		{
			if (FailedCondition())
			{
				Failed();

				return;
			}

			DeliverCargoData destinationData = data as DeliverCargoData;

			if (destinationData == null)
			{
				return;
			}

			// if waypoint completed
			if (Condition() && (destinationData.Target() - m_TargetPosition).sqrMagnitude <= m_SqrRadius)
			{
				Acivate();
			}
		}

		public override Transform Target()
		{
			return m_Me;
		}
	}
}
