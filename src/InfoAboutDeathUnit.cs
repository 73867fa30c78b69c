/*
 * Pairs the killer GameObject with the victim GameObject.
 */
using UnityEngine;

public struct InfoAboutDeathUnit
{
	// Fields
	public GameObject Killer;
	
	public GameObject Victim;
}
