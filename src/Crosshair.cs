/*
 * Holds the GameObject the crosshair points at; SetTarget replaces it and ResetTarget clears it.
 */
using UnityEngine;

public class Crosshair : MonoBehaviour 
{

	public GameObject Target;	
	
	void Start () 
	{
	}
	
	public void SetTarget(GameObject newTarget)
	{
		Target = newTarget;
	}
	
	public void ResetTarget()
	{
		Target = null;
	}

}
