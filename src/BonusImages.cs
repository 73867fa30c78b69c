/*
 * Serializable pair that links a GiftType to its Sprite.
 */
using System;
using UnityEngine;

[Serializable]
public struct BonusImages
{
	// Fields
	public GiftType Type;
	
	public Sprite GiftSprite;
}
