/*
 * One timed phase: a light colour and its duration in seconds.
 */
using System;
using UnityEngine;

namespace TrafficLightSpace
{
    [Serializable]
    public class TSLight
    {
	    public TrafficLightType lightType;
	    public float lightTime = 20;
    }
}
