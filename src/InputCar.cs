/*
 * Car input with steer, throttle and brake as floats, plus an isUpDown flag.
 */
using UnityEngine;

public struct InputCar
{
	// Fields
	public float steer;
	
	public float throttle;
	
	public float brake;
	
	public bool isUpDown;
}
