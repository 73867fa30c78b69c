/*
 * Logs mission 2 under "<Mission Jimmy> ". Unlike the tutorial analytics, Active also toggles the
 * base call-answer and teleport-window logging, so calls and teleport prompts are recorded. The
 * controller's start and completion events are shared across missions, so both handlers ignore any
 * id other than 2. Every other handler sends one message, and some of them insert the shared Z_y
 * or Tommy strings.
 */
using PrilaVan;

public class M2_Analytic : AbstractMissionAnalytic
{
    public const string AnalyticTag = "<Mission Jimmy> ";

    public M2_Analytic()
    {
        tagM = AnalyticTag;
    }

    public override void Active(bool state)
    {
        // These helpers remove before adding, so Active(false) also detaches the call and teleport
        // handlers.
        ActiveCallerAnalytic(state);
        ActiveTeleportWindowAnalytic(state);
        MiniKostilMissionController.I.StartMission -= StartMission;
        MiniKostilMissionController.I.CompleteMission -= MissionEnd;
        Mission2_1.PlayerDriveZed -= PlayerDriveZed;
        Mission2_1.PlayerEnterShop -= PlayerEnterShop;
        Mission2_1.PlayerBuyGun -= PlayerBuyGun;
        Mission2_1.PlayerSeatCarBeforeTommy -= PlayerSeatCarBeforeTommy;
        SceneForMission2.PlayerDriveTommy -= PlayerDriveTommy;
        EnemyHallway.DeathAnalyticEvent -= PlayerKillCop;
        Mission2_2.PlayerKilled5Cop -= PlayerKilled5Cop;
        Mission2_2.PlayerDead -= PlayerDead;
        SceneForMission2_5.CutSceneKillTommy -= CutSceneKillTommy;
        Mission2_3.PlayerSeatTommyCar -= PlayerSeatTommyCar;
        Mission2_3.PlayerPutCarInGarage -= PlayerPutCarInGarage;
        if (state)
        {
            MiniKostilMissionController.I.StartMission += StartMission;
            MiniKostilMissionController.I.CompleteMission += MissionEnd;
            
            Mission2_1.PlayerDriveZed += PlayerDriveZed;
            Mission2_1.PlayerEnterShop += PlayerEnterShop;
            Mission2_1.PlayerBuyGun += PlayerBuyGun;
            Mission2_1.PlayerSeatCarBeforeTommy += PlayerSeatCarBeforeTommy;
            SceneForMission2.PlayerDriveTommy += PlayerDriveTommy;
            EnemyHallway.DeathAnalyticEvent += PlayerKillCop;
            Mission2_2.PlayerKilled5Cop += PlayerKilled5Cop;
            Mission2_2.PlayerDead += PlayerDead;
            SceneForMission2_5.CutSceneKillTommy += CutSceneKillTommy;
            Mission2_3.PlayerSeatTommyCar += PlayerSeatTommyCar;
            Mission2_3.PlayerPutCarInGarage += PlayerPutCarInGarage;
        }
    }

    public void StartMission(int id)
    {
        // Example: a start event with id 3 returns here without logging, while id 2 logs the start
        // and stops call logging.
        if (id != 2)
            return;

        Message("Игрок начал миссию");
        ActiveCallerAnalytic(false);
    }

    public void MissionEnd(int id)
    {
        if (id != 2)
            return;

        Message("Миссия Завершена");
    }

    public void PlayerSeatCar()
    {
        Message("Игрок сел в машину");
    }

    public void PlayerDriveZed()
    {
        Message("Игрок приехал к " + Z_y);
    }

    public void PlayerEnterShop()
    {
        Message("Игрок зашел в магазин");
    }

    public void PlayerBuyGun()
    {
        Message("Игрок купил автомат");
    }

    public void PlayerSeatCarBeforeTommy()
    {
        Message("Игрок сел в машину до " + Tommy);
    }

    public void PlayerDriveTommy()
    {
        Message("Игрок доехал до " + Tommy);
    }

    /// <summary>
    /// value is inserted as a number. For example, 3 sends "&lt;Mission Jimmy&gt; Игрок убил 3
    /// копа".
    /// </summary>
    public void PlayerKillCop(int value)
    {
        Message("Игрок убил " + value + " копа");
    }

    public void PlayerKilled5Cop()
    {
        Message("Игрок дошел до пятого копа");
    }

    public void PlayerDead()
    {
        Message("Игрок убит");
    }

    public void CutSceneKillTommy()
    {
        Message("Кат сцена с убийством " + Tommy);
    }

    public void PlayerSeatTommyCar()
    {
        Message("Игрок сел в машину " + Tommy);
    }

    public void PlayerPutCarInGarage()
    {
        Message("Игрок заехал в гараж");
    }
}
