/*
 * Boards a character by parenting it to the vehicle and turning off its AI and GameObject, and
 * unboards by turning both back on.
 */
using UnityEngine;

public class CarPassengers : IPassengersLand
{
	public void SitIn(CharacterInfo passenger, VehicleInfo vehicle, int seatIndex)
	{
		passenger.TF.SetParent(vehicle.TF);
		passenger.AI.enabled = false;
		passenger.GO.SetActive(value: false);
	}

	public void GetOut(CharacterInfo passenger, VehicleInfo vehicle)
	{
		passenger.AI.enabled = true;
		passenger.GO.SetActive(value: true);
	}

	public void SetupAnimator(Transform seat, Animator animator)
	{
	}
}
