/*
 * Sound playback settings: volume, pitch, minimum and maximum distance, lifetime, 3D blend and an
 * integer type.
 */
using System;

public struct AudioData
{
	// Fields
	public float Volume;
	
	public float Pitch;
	
	public float MinDist;
	
	public float MaxDist;
	
	public float LifeTime;
	
	public float Blend3DSound;
	
	public int Type;
}
