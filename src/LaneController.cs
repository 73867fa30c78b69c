/*
 * Serializable lane data: a path of points, plus links from its start and end to points on other
 * lanes, each under a rule.
 */
using System;
using UnityEngine;

[Serializable]
public class LaneController
{
    public Vector3[] points;
    public short CountPoints;
    public int ID;
    [Serializable]
    public class LaneToLane
    {
        public short NumTargetLane, NumTargetPoint;
        /// <summary>
        /// Excluded from serialization, so after loading it holds null until assigned.
        /// </summary>
        [NonSerialized]
        public LaneController targetLane;
        public Rule rule;
    }
    public LaneToLane[] lanesFromStart;
    public LaneToLane[] lanesFromEnd;
}
