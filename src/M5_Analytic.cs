/*
 * Logs the demolition mission under "<Mission Bang> ". Active toggles the base call and
 * teleport-window logging, together with handlers on the controller's start and completion events
 * and on events from five sub-mission classes. Start and completion are filtered to id 4. Every
 * other handler sends one message, and several of these messages are built from the shared static
 * strings Z, Z_a and Z_y set by InitZ.
 */
using PrilaVan;

public class M5_Analytic : AbstractMissionAnalytic
{
    public M5_Analytic()
    {
        tagM = "<Mission Bang> ";
    }

    public override void Active(bool state)
    {
        // Calls are subscribed here and then detached in MissionStart, so only calls that arrive
        // before the mission starts are logged.
        ActiveCallerAnalytic(state);
        ActiveTeleportWindowAnalytic(state);

        // The controller instance is dereferenced even for Active(false), so it must exist
        // whenever this runs.
        MiniKostilMissionController.I.StartMission -= MissionStart;
        MiniKostilMissionController.I.CompleteMission -= Complete;
        
        GetRiffleMission.BuyWeapon -= BuyWeapon;
        GetTruckMission.ZedSeatToVeh -= ZedSeatToVeh;
        GetTruckMission.PlayerToZed -= PlayerToZed;
        GetTruckMission.PlayerMoveEndToCargo -= PlayerMoveEndToCargo;
        GoToStorageKostyl.PlayerToCargo -= PlayerToCargo;
        GoToStorageKostyl.PlayerMoveEndToGetOutZed -= PlayerMoveEndToGetOutZed;
        GoToHouseMission.PlayerMoveEndToPortal -= PlayerMoveEndToPortal;
        DefendZedMission.PlayerChooseWeapon -= PlayerChooseWeapon;
        DefendZedMission.PlayerSeeZed -= PlayerSeeZed;
        DefendZedMission.ZedSetBomb -= ZedSetBomb;
        if (state)
        {
            MiniKostilMissionController.I.StartMission += MissionStart;
            MiniKostilMissionController.I.CompleteMission += Complete;
            GetRiffleMission.BuyWeapon += BuyWeapon;
            GetTruckMission.ZedSeatToVeh += ZedSeatToVeh;
            GetTruckMission.PlayerToZed += PlayerToZed;
            GetTruckMission.PlayerMoveEndToCargo += PlayerMoveEndToCargo;
            GoToStorageKostyl.PlayerToCargo += PlayerToCargo;
            GoToStorageKostyl.PlayerMoveEndToGetOutZed += PlayerMoveEndToGetOutZed;
            GoToHouseMission.PlayerMoveEndToPortal += PlayerMoveEndToPortal;
            DefendZedMission.PlayerChooseWeapon += PlayerChooseWeapon;
            DefendZedMission.PlayerSeeZed += PlayerSeeZed;
            DefendZedMission.ZedSetBomb += ZedSetBomb;
        }
    }

    private void Answer()
    {
        Message("Игрок принял звонок");
    }

    private void Reject()
    {
        Message("Игрок скипнул звонок");
    }

    /// <summary>
    /// Start and complete events are shared across missions; this analytic is made for mission 4
    /// (MiniKostilMissionController.BeginMission), so only id 4 is logged here.
    /// </summary>
    private void MissionStart(int id)
    {
        if (id != 4)
        {
            return;
        }

        Message("Миссия с подрывом началась");
        ActiveCallerAnalytic(false);
    }

    private void Complete(int id)
    {
        if (id != 4)
        {
            return;
        }

        Message("Миссия завершена");
    }

    private void BuyWeapon()
    {
        Message("Игрок купил винтовку");
    }

    private void PlayerToZed()
    {
        Message("Игрок приехал к " + Z_y);
    }

    private void ZedSeatToVeh()
    {
        // Z leads the message. If Z is unset, the text after the tag starts with the space before
        // "сел", which gives a double space.
        Message(Z + " сел в транспорт");
    }

    private void PlayerMoveEndToCargo()
    {
        Message("Игрок доехал до триггера возле грузовика");
    }

    private void PlayerToCargo()
    {
        Message("Игрок сел в грузовик");
    }

    private void PlayerMoveEndToGetOutZed()
    {
        Message("Игрок доехал до триггера где выходит " + Z);
    }

    private void PlayerMoveEndToPortal()
    {
        Message("Игрок добрался до портала на крышу");
    }

    private void PlayerChooseWeapon()
    {
        Message("Игрок выбрал винтовку");
    }

    private void PlayerSeeZed()
    {
        Message("Игрок увидел " + Z_a);
    }

    private void ZedSetBomb()
    {
        Message(Z + " заплентил заряд");
    }
}
