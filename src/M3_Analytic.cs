/*
 * Logs the truck mission under "<Mission Truck> ". Active toggles call and teleport-window logging
 * together with nine HiJackMissionPrototype events and the controller's start and completion
 * events, and removes each handler before adding it so none is doubled. Start and completion are
 * logged only for id 3. Starting also detaches the call-answer handlers, while teleport logging
 * stays on until Active(false).
 */
using PrilaVan;

public class M3_Analytic : AbstractMissionAnalytic
{
    public M3_Analytic()
    {
        tagM = "<Mission Truck> ";
    }

    public override void Active(bool state)
    {
        ActiveCallerAnalytic(state);
        ActiveTeleportWindowAnalytic(state);

        MiniKostilMissionController.I.StartMission -= MissionStart;
        MiniKostilMissionController.I.CompleteMission -= MissionComplete;
        HiJackMissionPrototype.PlayerBuyMask -= PlayerBuyMask;
        HiJackMissionPrototype.PlayerDead -= PlayerIsDead;
        HiJackMissionPrototype.PlayerDriveInTriggerInPort -= PlayerDriveInTriggerInPort;
        HiJackMissionPrototype.PlayerDriveToPort -= PlayerDriveToPort;
        HiJackMissionPrototype.PlayerDriveToTracks -= PlayerDriveToTrucks;
        HiJackMissionPrototype.PlayerDriveToZed -= PlayerDriveToZed;
        HiJackMissionPrototype.PlayerInClothShop -= PlayerInClothShop;
        HiJackMissionPrototype.PlayerSeatInTruck -= PlayerSeatInTruck;
        HiJackMissionPrototype.PlayerTakeZed -= PlayerTakeZed;

        if (state)
        {
            MiniKostilMissionController.I.StartMission += MissionStart;
            MiniKostilMissionController.I.CompleteMission += MissionComplete;
            HiJackMissionPrototype.PlayerBuyMask += PlayerBuyMask;
            HiJackMissionPrototype.PlayerDead += PlayerIsDead;
            HiJackMissionPrototype.PlayerDriveInTriggerInPort += PlayerDriveInTriggerInPort;
            HiJackMissionPrototype.PlayerDriveToPort += PlayerDriveToPort;
            HiJackMissionPrototype.PlayerDriveToTracks += PlayerDriveToTrucks;
            HiJackMissionPrototype.PlayerDriveToZed += PlayerDriveToZed;
            HiJackMissionPrototype.PlayerInClothShop += PlayerInClothShop;
            HiJackMissionPrototype.PlayerSeatInTruck += PlayerSeatInTruck;
            HiJackMissionPrototype.PlayerTakeZed += PlayerTakeZed;
        }
    }

    private void MissionStart(int id)
    {
        // The shared controller events carry the id of every mission, and filtering on 3 keeps
        // other missions' starts out of this tag.
        if (id != 3)
            return;

        Message("Миссия с грузовиками началась");
        ActiveCallerAnalytic(false);
    }

    private void PlayerDriveToZed()
    {
        // Z_a comes from InitZ, and if it is unset it concatenates as empty.
        Message("Игрок доехал до " + Z_a);
    }

    private void PlayerTakeZed()
    {
        Message("Игрок подобрал " + Z_a);
    }

    private void PlayerInClothShop()
    {
        Message("Игрок зашел в магазин одежды");
    }

    private void PlayerBuyMask()
    {
        Message("Игрок приобрёл маску");
    }

    private void PlayerDriveToTrucks()
    {
        Message("Игрок доехал до грузовиков");
    }

    private void PlayerIsDead()
    {
        Message("Игрок убит");
    }

    private void PlayerSeatInTruck()
    {
        Message("Игрок сел в грузовик");
    }

    private void PlayerDriveToPort()
    {
        Message("Игрок доехал до порта");
    }

    private void PlayerDriveInTriggerInPort()
    {
        Message("Игрок заехал в триггер около контейнера");
    }

    private void MissionComplete(int id)
    {
        // Uses the same id-3 filter as MissionStart, so only this mission's completion is logged.
        if (id != 3)
            return;

        Message("Миссия завершена");
    }
}
