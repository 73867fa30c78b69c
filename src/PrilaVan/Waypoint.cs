/*
 * Base for mission waypoints. Subclasses test IData in Check and call Acivate or Failed.
 * InitConditions, which subclasses call in Awake, wires the conditions from the two FuncEvents and
 * the activation events.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace PrilaVan
{
	public abstract class SimpleWaypoint : MonoBehaviour, IWaypointTask<Func<bool>>
	{
		public Func<bool> Condition { get; set; }
		public Func<bool> FailedCondition { get; set; }

		[ShowDelegate("Condition", true)] public FuncEvent m_Condition;
		[ShowDelegate("ConditionFailed", true)] public FuncEvent m_ConditionFailed;

		public UnityEvent m_OnActivation;
		public UnityEvent m_OnDeactivation;

		[Tooltip("Check Conditions timer")]
		[SerializeField] protected float m_Timer;
		[SerializeField] WaypointSpeed m_Speed = WaypointSpeed.Full;
		[SerializeField] bool m_SpeedPriority;
		[Tooltip("Special tasks for returning from whole mission")]
		[SerializeField] bool m_ImportantTask;

		public event WaypointEvent OnActivation;
        /// <summary>
        /// Only OnDeactivation starts with an empty handler. OnActivation gets its handler in
        /// InitConditions, so Acivate needs InitConditions to have run first.
        /// </summary>
        public event WaypointEvent OnDeactivation = delegate () { };
        public event WaypointEvent OnFailed;

		public abstract Transform Target();
		public abstract void Check(IData data);

		public virtual void SetCostilTarget(Transform target)
		{

		}

		public virtual void Acivate()
		{
			OnActivation();
		}

		public virtual void Deactivate()
		{
			OnDeactivation();
		}

		public virtual void Failed()
		{
			OnFailed();
		}

		public float Timer()
		{
			return m_Timer;
		}

		public WaypointSpeed Speed()
		{
			return m_Speed;
		}

		public bool SpeedPiority()
		{
			return m_SpeedPriority;
		}

		bool m_IsActivated;
		bool m_IsDeactivated;

		protected virtual void InitConditions()
		{
			// A condition with no target object counts as met, and a failure condition with no
			// target never fails.
			Condition = m_Condition.Get(true);
			FailedCondition = m_ConditionFailed.Get(false);

			OnActivation += () =>
			{
				// m_OnActivation fires once until SetActivateToFalse clears the flag. Nothing here
				// resets the deactivation flag, so m_OnDeactivation fires once per instance.
				if (!m_IsActivated)
				{
					m_IsActivated = true;
					m_OnActivation.Invoke();
				}
			};

			OnDeactivation += () =>
			{
				if (!m_IsDeactivated)
				{
					m_IsDeactivated = true;
					m_OnDeactivation.Invoke();
				}
			};
		}

		public bool IsActivated()
		{
			return m_IsActivated;
		}

		public bool IsImportant()
		{
			return m_ImportantTask;
		}

		public void SetActivateToFalse()
		{
			m_IsActivated = false;
		}
	}
}
