/*
 * Adds motorcycle steering, seat and IK anchor transforms to the ground vehicle details and
 * installs the motorcycle passenger handler. Once the vehicle starts burning, it throws everyone
 * off and triggers a big crash.
 */
using UnityEngine;

public sealed class MotoDetails : GroundVehDetails
{
    [Header("Элементы для Мотоциклов")]
    public Transform SteerL;
    public Transform SteerR;
    public Transform SeatF;
    public Transform SeatR;
    public Transform IKPointRearL;
    public Transform IKPointRearR;
    public Transform IKPointLeg;
    public CategoryMoto MotoSubType = CategoryMoto.CHOPPER;

    protected override void Awake()
    {
        base.Awake();
        interfacePass = new MotoPassengers();
        thisVehInfo.LifeControlVehicle.Burning += KickAllPass; //Скидывание пользователя и пассажиров при горении
    }
    private void KickAllPass() //Скидывание пользователя и пассажиров при горении
    {
        // Does nothing when the player rides as a passenger; otherwise everyone is kicked before
        // the crash.
        if (thisVehInfo.DetailsVehicle.PlayerIsPassenger() == false)
        {
            KickAllPassengers(false, false); 
            GroundVehicle GV = GetComponent<GroundVehicle>();
            GV.linkToController.BigCrash();
        }

    }
}
