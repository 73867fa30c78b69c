/*
 * Unity component whose Start and Update hooks run no code.
 */
using UnityEngine;

public class PrefabLoadManager : MonoBehaviour 
{
    void Start () 
    {
		
	}
	
	void Update () 
    {
		
	}
}
