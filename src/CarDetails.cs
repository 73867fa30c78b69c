/*
 * Car details that install a CarPassengers handler on wake; assigning p_SpecialColor also repaints
 * through ChangeToSpecialColor.
 */
using UnityEngine;

public sealed class CarDetails : GroundVehDetails
{
	protected override void Awake()
	{
		base.Awake();
		base.interfacePass = new CarPassengers();
	}

	public bool p_IsSpecialColor
	{
		get
		{
			return IsSpecialColor;
		}
		set
		{
			IsSpecialColor = value;
		}
	}

	public int p_SpecialColor
	{
		get
		{
			return SpecialColor;
		}
		set
		{
			SpecialColor = value;
			ChangeToSpecialColor(SpecialColor);
		}
	}
}
