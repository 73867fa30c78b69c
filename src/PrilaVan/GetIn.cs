/*
 * Waypoint that completes when the vehicle in GetInData is the same VehicleInfo as its target. The
 * target is set in the inspector, through SetTarget, or resolved lazily in Target from a spawner.
 */
using UnityEngine;

namespace PrilaVan
{
	public class GetIn : SimpleWaypoint
	{
        public bool IsLog = false;
		[SerializeField] VehicleInfo m_Target;
        [SerializeField] PrefabSpawnerForGetin m_Spawner2;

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

			GetInData getInData = data as GetInData;

			if (getInData == null)
			{
				return;
			}

            // When IsLog is on, both vehicles are written to the error log on every check.
            if (IsLog)
			{
                Debug.LogError("currentData.Car()=" + getInData.Car());
                Debug.LogError("m_Target=" + m_Target);


            }

			// if waypoint completed
			if (Condition() && getInData.Car() == m_Target)
			{
				Acivate();
			}
		}

		public override Transform Target()
		{
            // A missing target is looked up again on each call until one is found. m_Spawner2 is
            // used if set; otherwise an IInstanceGetObject<GameObject> on this object, whose
            // spawned object must carry a VehicleInfo.
            if (m_Target == null)
			{
                if(m_Spawner2 == null)
				{
                    IInstanceGetObject<GameObject> spawner = GetComponent<IInstanceGetObject<GameObject>>();
                    if (spawner != null)
                    {
                        GameObject targetGO = spawner.Get();
                        if (targetGO != null)
                        {
                            VehicleInfo car = targetGO.GetComponent<VehicleInfo>();
                            m_Target = car;
                        }
                    }
                }
                else
				{
                    m_Target = m_Spawner2.Get();
                }
			}

            return m_Target == null ? null : m_Target.transform;
		}

        public void SetTarget(VehicleInfo car)
        {
            m_Target = car;
        }

	}
}
