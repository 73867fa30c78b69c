using UnityEngine;

/// <summary>
/// Все пешеходные дорожки города, доступ через I.
/// </summary>
public class MetaLanesController : MonoBehaviour
{
    public static MetaLanesController I;

    public LaneController[] lanes;

    public int CountLanes { get { return lanes.Length; } }

    void Awake()
    {
        I = this;

        // targetLane is not serialized, so the links are restored from NumTargetLane.
        for (int i = 0; i < lanes.Length; i++)
        {
            Link(lanes[i].lanesFromStart);
            Link(lanes[i].lanesFromEnd);
        }
    }

    void Link(LaneController.LaneToLane[] links)
    {
        if (links == null)
        {
            return;
        }
        for (int i = 0; i < links.Length; i++)
        {
            links[i].targetLane = lanes[links[i].NumTargetLane];
        }
    }

    /// <summary>
    /// The lane point nearest to position: its index, and its lane in lane.
    /// </summary>
    public int GetPointPosition(Vector3 position, out LaneController lane)
    {
        lane = null;
        int point = 0;
        float best = float.MaxValue;
        for (int i = lanes.Length - 1; i >= 0; i--)
        {
            LaneController lc = lanes[i];
            for (int o = lc.CountPoints - 1; o >= 0; o--)
            {
                float sqrDist = (lc.points[o] - position).sqrMagnitude;
                if (sqrDist < best)
                {
                    best = sqrDist;
                    lane = lc;
                    point = o;
                }
            }
        }
        return point;
    }
}
