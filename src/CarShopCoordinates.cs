/*
 * Serializable pair of a shop entrance object and the Transform where cars are generated.
 */
using System;
using UnityEngine;

[Serializable]
public struct CarShopCoordinates
{
	// Fields
	public MapInteractiveObject EnterToShop;
	
	public Transform CarGeneratePoint;
}
