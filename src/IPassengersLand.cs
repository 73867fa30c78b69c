/*
 * Passenger seating contract: seat or unseat a character in a vehicle, and configure an Animator.
 */
using UnityEngine;

public interface IPassengersLand
{
	void SitIn(CharacterInfo character, VehicleInfo vehicle, int seatIndex);

	void GetOut(CharacterInfo character, VehicleInfo vehicle);

	void SetupAnimator(Transform root, Animator animator);
}
