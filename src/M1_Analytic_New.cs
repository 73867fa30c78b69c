/*
 * Logs the steps of the shop mission under "<Mission Shop> " and tells outside listeners about
 * completion through EndAnalytic. Active attaches handlers to the controller's start event and to
 * the ElectroMission, NewShootingTutorial, PoliceActivateAlarm and Mission4_CutScene events. The
 * end-cutscene event drives Complete, which sends the final message and then raises EndAnalytic.
 */
using System;
using PrilaVan;

/// <summary>
/// Аналитика магазина.
/// </summary>
public class M1_Analytic_New : AbstractMissionAnalytic
{
    /// <summary>
    /// Raised after the completion message is sent, once per Complete call, and it carries no
    /// arguments.
    /// </summary>
    public event Action EndAnalytic;

    public M1_Analytic_New()
    {
        tagM = "<Mission Shop> ";
    }

    public override void Active(bool state)
    {
        // Removing before adding keeps at most one subscription per event across repeated Active
        // calls.
        MiniKostilMissionController.I.StartMission -= MissionStart;
        ElectroMission.NeedDestroyElectronic -= NeedDestroyElectronic;
        ElectroMission.ZedTalking -= ZedTalking;
        ElectroMission.PlayerExitToElectro -= PlayerExitToElectro;
        NewShootingTutorial.PlayerDestroyFirstTech -= PlayerDestroyFirstTech;
        NewShootingTutorial.PlayerDestroySecondTech -= PlayerDestroySecondTech;
        NewShootingTutorial.PlayerTutorMove -= PlayerTutorMove;
        PoliceActivateAlarm.CutsceneAfterExitToElectro -= CutsceneAfterExitToElectro;
        Mission4_CutScene.EndCutscene -= Complete;
        if (state)
        {
            MiniKostilMissionController.I.StartMission += MissionStart;
            ElectroMission.NeedDestroyElectronic += NeedDestroyElectronic;
            ElectroMission.ZedTalking += ZedTalking;
            ElectroMission.PlayerExitToElectro += PlayerExitToElectro;
            NewShootingTutorial.PlayerDestroyFirstTech += PlayerDestroyFirstTech;
            NewShootingTutorial.PlayerDestroySecondTech += PlayerDestroySecondTech;
            NewShootingTutorial.PlayerTutorMove += PlayerTutorMove;
            PoliceActivateAlarm.CutsceneAfterExitToElectro += CutsceneAfterExitToElectro;
            Mission4_CutScene.EndCutscene += Complete;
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
    /// The id is not filtered, so any start the controller raises while this is subscribed is
    /// logged as this mission. The call-answer handlers are also detached here.
    /// </summary>
    private void MissionStart(int id)
    {
        Message("Миссия с магазином началась");
        ActiveCallerAnalytic(false);
    }

    private void Complete()
    {
        Message("Миссия завершена");
        // The null check skips raising the event when nobody listens, which would otherwise throw
        // a NullReferenceException.
        if (EndAnalytic != null)
        {
            EndAnalytic();
        }
    }

    private void ZedTalking()
    {
        // Z_a is the shared static string set by InitZ. If InitZ has not run, it is null and the
        // message contains no name.
        Message("Текст с голосом " + Z_a + " начался");
    }

    private void PlayerDestroyFirstTech()
    {
        Message("Игрок уничтожил первую единицу техники");
    }

    private void PlayerDestroySecondTech()
    {
        Message("Игрок уничтожил вторую единицу техники");
    }

    private void PlayerTutorMove()
    {
        Message("Туториал по передвижению");
    }

    private void NeedDestroyElectronic()
    {
        Message("Игрок уничтожил необходимое количество техники");
    }

    private void PlayerDestroyMoreCountTech()
    {
        Message("Игрок уничтожил большее количество техники");
    }

    private void PlayerExitToElectro()
    {
        Message("Забежал в таргет из магазина");
    }

    private void CutsceneAfterExitToElectro()
    {
        Message("Кат сцена");
    }
}
