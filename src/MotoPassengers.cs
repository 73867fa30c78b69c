/*
 * Seats a character on a motorcycle and takes them off again. The explicit interface members
 * forward to three public methods. Sitting in turns off the character's own control: the Player
 * component for the player, or the NavMeshAgent and AI for anyone else. It then parents the
 * character to the front or rear seat and points both hand IK targets at the handlebars or the
 * rear grips. Getting out turns the same components back on, so for one character the calls are
 * meant to come in sit-in, then get-out order.
 */
using UnityEngine;
using UnityEngine.AI;

public class MotoPassengers : IPassengersLand
{
    public void AAAAAAAAAAAAAAAAAAvf(CharacterInfo character, VehicleInfo vehicle, int seatIndex)
    {
        GroundVehicle groundVehicle = vehicle.GO.GetComponent<GroundVehicle>();
        MotoDetails motoDetails = groundVehicle.Details as MotoDetails;

        // Sets the passenger flag on the vehicle's controller link; the get-out method clears the
        // same flag.
        groundVehicle.linkToController.SetPassIn(true);

        if (character.GO == Player.Info.GO)
            character.GetComponent<Player>().enabled = false;
        else
        {
            character.GetComponent<NavMeshAgent>().enabled = false;
            character.AI.enabled = false;
        }

        // Seat 0 is the rider's seat, with the hands on the steering points; any other index,
        // negative ones included, goes to the rear seat.
        if (seatIndex == 0)
        {
            character.TF.SetParent(motoDetails.SeatF);

            character.IK.Local.rightHand.SetTarget(motoDetails.SteerR, true, 1f, 1f);
            character.IK.Local.leftHand.SetTarget(motoDetails.SteerL, true, 1f, 1f);
        }
        else
        {
            character.TF.SetParent(motoDetails.SeatR);

            character.IK.Local.rightHand.SetTarget(motoDetails.IKPointRearR, true, 1f, 1f);
            character.IK.Local.leftHand.SetTarget(motoDetails.IKPointRearL, true, 1f, 1f);
        }

        // For one zero-time Update the culling mode is forced to AlwaysAnimate, so the hips bone
        // pose is evaluated even when the character is off screen; the previous mode is put back
        // afterwards.
        AnimatorCullingMode previousCullingMode = character.Anim.cullingMode;
        character.Anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        character.Anim.Update(0);

        character.TF.localRotation = TransEx.RotZero;
        // Moving by the negated hips position puts the hips on the seat anchor: hips at (0, 0.9,
        // 0.1) give a local position of (0, -0.9, -0.1). SetupAnimator repeats this calculation.
        character.TF.localPosition = character.Anim.GetBoneTransform(HumanBodyBones.Hips).localPosition * -1f;
        character.Anim.cullingMode = previousCullingMode;

        // If the controller link reports a fall when someone sits in, that fall is cleared.
        if (groundVehicle.linkToController.GetFall())
            groundVehicle.linkToController.SetFall(false);
    }

    public void AAAAAAAAAAAAAAAAAAAAui(CharacterInfo character, VehicleInfo vehicle)
    {
        vehicle.GO.GetComponent<GroundVehicle>().linkToController.SetPassIn(false);
        // Turns off all hand IK, including the targets set when sitting in.
        character.IK.Local.Active(false);

        if (character.GO == Player.Info.GO)
            character.GetComponent<Player>().enabled = true;
        else
        {
            character.GetComponent<NavMeshAgent>().enabled = true;
            character.AI.enabled = true;
        }

        character.GO.SetActive(true);
    }

    public void AAAAAAAAAAAAAAAAAAvg(Transform target, Animator animator)
    {
        target.localPosition = animator.GetBoneTransform(HumanBodyBones.Hips).localPosition * -1f;
    }

    void IPassengersLand.SitIn(CharacterInfo character, VehicleInfo vehicle, int seatIndex) => AAAAAAAAAAAAAAAAAAvf(character, vehicle, seatIndex);

    void IPassengersLand.GetOut(CharacterInfo character, VehicleInfo vehicle) => AAAAAAAAAAAAAAAAAAAAui(character, vehicle);

    void IPassengersLand.SetupAnimator(Transform root, Animator animator) => AAAAAAAAAAAAAAAAAAvg(root, animator);
}
