/*
 * Follows the player's vehicle along the race path. Each frame while RaceNow is set, it measures
 * the squared distance to the current waypoint's checkpoint. Once inside the reach radius, it
 * advances the waypoint and moves RaceController's checkpoint effect there. At the last waypoint
 * it starts another lap while Cicles is above one, or ends the race.
 */
using System;
using UnityEngine;

/// <summary>
/// RacePlayerVeh анализирует автомобиль игрока
/// </summary>
public class RacePlayerVeh : MonoBehaviour
{
    public int curP
    {
        get;
        private set;
    }
    public float dist
    {
        get;
        private set;
    }
    TSTrafficAI AI;
    Transform TF;
    public bool RaceNow;
    public int Cicles;

    public event Action<Transform> Change;
    public event Action End;

    void Awake()
    {
        AI = GetComponent<TSTrafficAI>();
        TF = transform;
        if (Change != null)
            Change(RaceController.I.CheckPoint.transform);
        // The lap count is copied once, when the component wakes, so later changes in
        // RaceController don't reach it.
        Cicles = RaceController.I.Cicles;
    }

    void Update()
    {
        if (RaceNow)
        {
            curP = AI.GetWhatPath();
            dist = (TF.position - AI.waypoints.Path[curP].CenterCheckPoint).sqrMagnitude;
            // The check compares squared distances. A checkpoint radius of 5 is reached within 4
            // units, and a radius of 0 or less uses 7.
            float reachRadius = AI.waypoints.Path[curP].RadiusCheckPoint > 0 ? AI.waypoints.Path[curP].RadiusCheckPoint - 1 : 7;
            if (dist < reachRadius * reachRadius)
            {
                if (AI.waypoints.Path.Length - 1 == curP)
                {
                    if (Cicles > 1)
                    {
                        Cicles--;
                        // Setting -1 makes the next index 0, the first point of the path.
                        curP = -1;
                        MoveToNextCheckPoint(curP);
                    }
                    else
                    {
                        Debug.Log("End of Track!");
                        RaceController.I.AAAAAAAAAAAAAAAAAvo();
                    }
                }
                else
                    MoveToNextCheckPoint(curP);
            }
        }
    }

    void MoveToNextCheckPoint(int index)
    {
        AI.SetWhatPath(index + 1);
        RaceController.I.CheckPoint.transform.position = AI.waypoints.Path[index + 1].CenterCheckPoint + Vector3.down;
        if (Change != null)
            Change(RaceController.I.CheckPoint.transform);
    }
}
