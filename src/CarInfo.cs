/*
 * Marks the vehicle as a car before base setup, links its GtaStyleCarController, and takes its
 * numeric ID and name from Kind.
 */
using UnityEngine;

public sealed class CarInfo : GroundVehicle
{
	public CarsKinds Kind;

	[HideInInspector]
	public GtaStyleCarController Controller;

	protected override void Awake()
	{
		base.VehicleType = CategoryVehicle.CAR;
		base.Awake();
		Controller = GetComponent<GtaStyleCarController>();
		base.linkToController = Controller;
		base.ID.ID = (int)Kind;
		base.ID.Name = Kind.ToString();
	}
}
