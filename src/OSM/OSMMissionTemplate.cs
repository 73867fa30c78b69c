/*
 * Runs a one-shot mission whose every lifecycle change goes through the State setter. The setter
 * stores the value in the shared info, runs the matching hook and then raises ChangeState.
 * BeginMission and CancelMission are the public entry points, and subclasses report results
 * through m_Fail and m_Complete. Start reaches m_Start, while Cancel, Fail and Complete all reach
 * Cancel, so Cancel is the single teardown hook.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.CompilerServices;
using OSM;

namespace OSM
{
    public class OSMMissionTemplate : OneShotMission
    {
        protected OSMMissionInfo info;

        public OSMMissionState State
        {
            set
            {
                // The state is written before the hook runs, so a hook that reads info.State
                // already sees the new value.
                info.State = value;
                switch (value)
                {
                    case OSMMissionState.Cancel:
                        Cancel();
                        break;
                    case OSMMissionState.Start:
                        m_Start();
                        break;
                    case OSMMissionState.Fail:
                        Cancel();
                        break;
                    case OSMMissionState.Complete:
                        Cancel();
                        break;
                    default:
                        break;
                }
                // Raised after the hook, so listeners see whatever the hook changed.
                if (ChangeState != null)
                    ChangeState();
            }
        }

        protected void OnChangeState()
        {
            if (ChangeState != null)
                ChangeState();
        }

        protected void InvokeChange()
        {
            if (Change != null)
                Change();
        }

        public override event UnityEngine.Events.UnityAction Change;

        public override event UnityEngine.Events.UnityAction ChangeState;

        /// <summary>
        /// Returns a reference to the field itself, so a caller can assign through it and change
        /// what this mission holds.
        /// </summary>
        public override ref OSMMissionInfo Info { get { return ref info; } }

        public override void BeginMission()
        {
            State = OSMMissionState.Start;
        }

        public override void CancelMission()
        {
            State = OSMMissionState.Cancel;
        }

        protected virtual void Cancel()
        {
        }

        protected virtual void m_Start()
        {
        }

        protected void m_Fail()
        {
            State = OSMMissionState.Fail;
        }

        protected void m_Complete()
        {
            State = OSMMissionState.Complete;
        }
    }
}
