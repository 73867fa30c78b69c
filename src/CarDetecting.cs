/*
 * Holds detection tuning fields and a static GameObject event, but defines no methods.
 */
using UnityEngine;

public class CarDetecting : MonoBehaviour {
			
	public float DetectRadius = 2f;
	public float TimeBetweenDetect = 0.5f;
	
	private float nextTimeDetect;

	public static event System.Action<GameObject> DetectEnd;
	
}
