/*
 * Logs the new run-and-drive tutorial under "<Mission NewTutorial> ". Active attaches four
 * handlers, one to the controller's start event and three to NewRunDriveTutorial_GameScene1
 * events, and each handler sends one fixed message.
 */
using PrilaVan;

public class M1_Analytic_New2 : AbstractMissionAnalytic
{
    public M1_Analytic_New2()
    {
        tagM = "<Mission NewTutorial> ";
    }

    public override void Active(bool state)
    {
        MiniKostilMissionController.I.StartMission -= MissionStart;
        NewRunDriveTutorial_GameScene1.PlayerGoToCheckpoint -= GoToCheckPoint;
        NewRunDriveTutorial_GameScene1.PlayerSeatInVehicle -= SeatInVehicle;
        NewRunDriveTutorial_GameScene1.End -= MissionEnd;
        if (state)
        {
            MiniKostilMissionController.I.StartMission += MissionStart;
            NewRunDriveTutorial_GameScene1.PlayerGoToCheckpoint += GoToCheckPoint;
            NewRunDriveTutorial_GameScene1.PlayerSeatInVehicle += SeatInVehicle;
            NewRunDriveTutorial_GameScene1.End += MissionEnd;
        }
    }

    private void GoToCheckPoint()
    {
        Message("Игрок доехал до точки");
    }

    private void SeatInVehicle()
    {
        Message("Игрок сел в транспорт");
    }

    private void MissionStart(int id)
    {
        Message("Миссия с новым тутором началась");
        ActiveCallerAnalytic(false);
    }

    private void MissionEnd()
    {
        Message("Миссия завершена");
    }
}
