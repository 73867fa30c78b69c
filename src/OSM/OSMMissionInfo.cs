/*
 * Serializable record of one mission: its type and icon, giver, timer and count targets with
 * current values, difficulty, reward, state, texts and a generation callback.
 */
using System;
using UnityEngine;

namespace OSM
{
    [Serializable]
    public struct OSMMissionInfo
    {
        public OSMTypeMission ID;
        public OSMTypeMission TypeMission;
        public OSMIconMission icon;

        public int GiverID;
        public TimeSpan TargetTimer;
        public TimeSpan CurrentTimer;
        public int TargetCount;
        public int CurrentCount;
        public OSMTypeMissionMod TypeMissionMod;
        public bool IsTarget;

        public int Difficulty;
        public OSMReward Reward;
        public OSMMissionState State;
        public string Name;
        public string Description;
        public string AddInfo;
        public string Giver;

        /// <summary>
        /// Unity's serializer skips delegate fields, so this callback is not kept in saved Unity
        /// data.
        /// </summary>
        public Action Generation;
    }
}
