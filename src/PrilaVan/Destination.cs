/*
 * Waypoint that completes when a DestinationData position comes within a radius of its point. The
 * point is an explicit target, the object a spawner created, or this object.
 */
using UnityEngine;

namespace PrilaVan
{
	public class Destination : SimpleWaypoint
	{
		float m_SqrRadius;
		Transform m_Me;
		Vector3 m_TargetPosition;
		Transform m_TF;

		[Tooltip("Radius Waypoint")]
		[SerializeField] float m_Radius = 2.0f;
		[SerializeField] Transform m_Target;
		[SerializeField] SpawnerForWaypoint m_SpawnerTarget;
		bool dynamicTarget;

		void Awake()
		{
			m_TF = transform;

            if (m_Target == null && m_SpawnerTarget != null)
            {
                m_Target = m_SpawnerTarget.Get().transform;
            }

			m_Me = m_Target == null ? m_TF : m_Target;
			dynamicTarget = m_Target != null;

			m_TargetPosition = m_Me.position;
			// A negative radius makes any position count as arrived. Otherwise squares are
			// compared: radius 2 gives 4, so a point 1.5 away (2.25) completes.
			m_SqrRadius = m_Radius < 0 ? float.MaxValue : m_Radius * m_Radius;

			InitConditions();
		}

		public override void Check(IData data)
		{
			if (FailedCondition())
			{
				Failed();

				return;
			}

			DestinationData destinationData = data as DestinationData;

			if (destinationData == null)
			{
				return;
			}

			// If the followed target was destroyed, Unity's null check is true, so the waypoint
			// falls back to its own last position.
			if (m_Me == null)
			{
				m_Me = m_TF;
				dynamicTarget = false;
			}

			if (dynamicTarget)
			{
				// A moving target is resampled on each check, and this object is moved onto it.
				m_TargetPosition = m_Me.position;
				m_TF.position = m_TargetPosition;
			}

			// if waypoint completed
			if (Condition() && (destinationData.m_Position - m_TargetPosition).sqrMagnitude <= m_SqrRadius)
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
