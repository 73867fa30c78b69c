using UnityEngine.Events;

namespace OSM
{
    /// <summary>
    /// A side mission that runs once, as OSMMissionControl drives it: its info, begun and
    /// cancelled from outside, telling of each change of its progress and of its state.
    /// OSMMissionTemplate holds the state machine.
    /// </summary>
    public abstract class OneShotMission
    {
        public abstract ref OSMMissionInfo Info { get; }

        public abstract event UnityAction Change;

        public abstract event UnityAction ChangeState;

        public abstract void BeginMission();

        public abstract void CancelMission();
    }
}
