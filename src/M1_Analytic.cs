/*
 * Logs the steps of the tutorial pickup mission under the "<Tutorial> <Pickup> " tag by attaching
 * one handler to each static mission or cutscene event while active. Each handler sends one fixed
 * message through Message. MissionStart also switches off call-answer logging and calls
 * AdGenerator.ShowAd.
 */
using PrilaVan;
using UnityEngine;

public class M1_Analytic : AbstractMissionAnalytic
{
    public const string AnalyticTag = "<Tutorial> <Pickup> ";

    public M1_Analytic()
    {
        tagM = AnalyticTag;
    }

    public override void Active(bool state)
    {
        // Every subscription is removed before any is added again, so calling Active(true) twice
        // still leaves one handler per event, and Active(false) only detaches.
        // MiniKostilMissionController.I is dereferenced on both paths, so it must exist whenever
        // Active is called.
        Mission1_1.EventStartMission -= MissionStart;
        MiniKostilMissionController.I.CompleteMission -= MissionEnd;
        SplashTutorial.MissClickTutorSplashScreen -= MissClickTutorSplashScreen;
        Mission1_1.PlayerBamInStaticObject -= PlayerBamInStaticObject;
        MissionTutorialPart2.PlaySplashGetInCarHospital -= PlaySplashGetInCarHospital;
        MissionTutorialPart2.PlayerDrivePort -= PlayerDrivePort;
        MissionTutorialPart2.PlayerEnterTriggerContainer -= PlayerEnterTriggerContainer;
        MissionTutorialPart3.CraneCutSceneStarted -= CraneCutSceneStarted;
        MissionTutorialPart2.SetPlayerHospital -= SetPlayerHospital;
        CutScene1_1.CutsceneBomj -= CutsceneBomj;
        CutScene1_2.CutsceneCops -= CutsceneCops;
        MissionTutorialPart2.PlaySeatInVehicle -= PlaySeatInVehicle;
        MissionTutorialPart2.PlayerEnterZone -= PlayerEnterZone;
        if (state)
        {
            Mission1_1.EventStartMission += MissionStart;
            MiniKostilMissionController.I.CompleteMission += MissionEnd;
            SplashTutorial.MissClickTutorSplashScreen += MissClickTutorSplashScreen;
            Mission1_1.PlayerBamInStaticObject += PlayerBamInStaticObject;
            MissionTutorialPart2.PlaySplashGetInCarHospital += PlaySplashGetInCarHospital;
            MissionTutorialPart2.PlayerDrivePort += PlayerDrivePort;
            MissionTutorialPart2.PlayerEnterTriggerContainer += PlayerEnterTriggerContainer;
            MissionTutorialPart3.CraneCutSceneStarted += CraneCutSceneStarted;
            MissionTutorialPart2.SetPlayerHospital += SetPlayerHospital;
            CutScene1_1.CutsceneBomj += CutsceneBomj;
            CutScene1_2.CutsceneCops += CutsceneCops;
            MissionTutorialPart2.PlaySeatInVehicle += PlaySeatInVehicle;
            MissionTutorialPart2.PlayerEnterZone += PlayerEnterZone;
        }
    }

    public void PlayerEnterZone(string zoneName)
    {
        // zoneName is appended as given, so a null name leaves only the base text.
        Message("Игрок вошел в зону " + zoneName);
    }

    public void MissionStart()
    {
        Message("Запустилась миссия с пикапом");
        // Call-answer logging is only switched off here, because Active in this class never
        // switches it on.
        ActiveCallerAnalytic(false);
        AdGenerator.ShowAd(true, null);
    }

    public void MissClickTutorSplashScreen()
    {
        Message("Миссклик по тутор сплеш скрину");
    }

    public void PlayerBamInStaticObject()
    {
        Message("Игрок врезался в статичный объект");
    }

    public void CutsceneBomj()
    {
        Message("Включилась кат сцена с бомжом");
    }

    public void CutsceneCops()
    {
        Message("Включилась кат сцена с копами");
    }

    public void SetPlayerHospital()
    {
        // Detaches itself on its first call and sends nothing, so only the first occurrence is
        // consumed. A later Active(true) attaches it again.
        MissionTutorialPart2.SetPlayerHospital -= SetPlayerHospital;
    }

    public void PlaySplashGetInCarHospital()
    {
        Message("Включился сплеш 'сядь в машину' возле госпиталя");
    }

    public void PlaySeatInVehicle()
    {
        Message("Игрок сел в машину возле госпиталя");
    }

    public void PlayerDrivePort()
    {
        Message("Игрок заехал в порт");
    }

    public void PlayerEnterTriggerContainer()
    {
        Message("Игрок заехал в триггер около контейнера");
    }

    public void CraneCutSceneStarted()
    {
        Message("Началась кат сцена с краном");
    }

    public void MissionEnd(int id)
    {
        Message("Миссия Завершена");
    }
}
