/*
 * Serializable per-giver record: portrait, delay timing, current mission, state and the
 * mini-mission types allowed.
 */
using System;
using UnityEngine;

namespace OSM
{
    [Serializable]
    public struct OSMQuestGiverInfo
    {
        public int ID;
        public Sprite FaceImage;
        public float SecondsDelay;
        public DateTime BeginTimeDelay;
        /// <summary>
        /// Marked NonSerialized, so the current mission is left out of serialized data.
        /// </summary>
        [NonSerialized]
        public OSMMissionInfo MissionInfo;
        public OSMQuestGiverState State;
        public OSMTypeMission[] OSMMiniMissionList;
    }
}
