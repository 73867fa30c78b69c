/*
 * Listens to OSMMissionControl.MissionChangeState and rebroadcasts Start, Cancel, Complete and
 * Fail through the static ChangeState event, which OSMEventsWrapper instances subscribe to. Each
 * broadcast is a TaskParams carrying the mission type's name; other states are dropped.
 */
using UnityEngine;

/// <summary>
/// Компонент широковещания события создает делегат с ссылкой метода OSMWrapper, который будет видеть этот менеджер.
/// </summary>
public class OSMChangeDelegate : MonoBehaviour
{
	public bool BindOnStart = true;

    /// <summary>
    /// One TaskParams is reused for every broadcast and passed by ref, so any handler can change
    /// it.
    /// </summary>
    TaskParams t;
    void Start()
    {
        SetSubscriptions(BindOnStart);
    }

	void OnDestroy()
	{
		SetSubscriptions(false);
		// Assigning replaces the whole invocation list, so destroying any instance also drops
		// every other subscriber.
		ChangeState = (ref TaskParams a) => { }; // Защита - не разрешить статичному эвенту стать null.
	}

	public delegate void OSMWrapper(ref TaskParams prms);
	public static event OSMWrapper ChangeState = (ref TaskParams a) => { };

	public void SetSubscriptions( bool enable )
	{
		// Removing before adding leaves at most one subscription, even after repeated calls with
		// true.
		OSM.OSMMissionControl.MissionChangeState -= ILateCallback;
		if (enable)
		{
			OSM.OSMMissionControl.MissionChangeState += ILateCallback;
		}
	}

    void ILateCallback( OSM.OSMMissionInfo info )
    {
        switch ( info.State )
        {
            case OSM.OSMMissionState.Start:
            t.Set( info.TypeMission.ToString(), TaskDefStates.START );
            break;
            case OSM.OSMMissionState.Cancel:
            t.Set( info.TypeMission.ToString(), TaskDefStates.CANCEL );
            break;
            case OSM.OSMMissionState.Complete:
            t.Set( info.TypeMission.ToString(), TaskDefStates.COMPLETE );
            break;
            case OSM.OSMMissionState.Fail:
            t.Set( info.TypeMission.ToString(), TaskDefStates.FAIL );
            break;

            default:
            return;
        }
        ChangeState(ref t);
    }

}
