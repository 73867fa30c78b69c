/*
 * Sends tutorial progress to UserAnalytics. In Start the component subscribes to events on the
 * TutorialHandler, TutorialCoverSystem and TutorialMissionController singletons, and each handler
 * turns one event into a text message. Most handlers remove themselves first, so each milestone is
 * reported at most once per subscription. A second group of cover-system handlers is attached only
 * after the cover tutorial ends and detached when the second cop dies, with OnTestKostili switched
 * on and off alongside them. The static TestTimeThisMission clock starts in Start and is read when
 * the game scene is entered, to report how long the tutorial took.
 */
using UnityEngine;


public static class TestTimeThisMission
{
    /// <summary>
    /// Holds the Time.time captured by BeginGameSessionTimeAsFirstLevel. It stays 0 until that
    /// call, so before it TotalTimeThisLevel returns the time since startup.
    /// </summary>
    static float BeginGameLevel;

    public static void BeginGameSessionTimeAsFirstLevel()
    {
        BeginGameLevel = Time.time;
    }

    public static float TotalTimeThisLevel()
    {
        // Returns elapsed seconds on Unity's scaled clock: started at 12 and read at 160, it gives
        // 148.
        return Time.time- BeginGameLevel;
    }
}

public class AnalyticsTutorial : MonoBehaviour
{
    private int countMove;

    public AnalyticsTutorial()
    {
        countMove = 0;
    }

    void Start()
    {
        TutorialHandler.I.OnLooktutorialStart += this.StartTutorialTurn;
        TutorialHandler.I.OnLooktutorialComplete += this.CompleteTutorialTurn;
        TutorialHandler.I.OnMovetutorialComplete += this.CompleteTutorialMove;

        TutorialHandler.I.OnCombatTutorial += this.TutorialCombat;
        TutorialHandler.I.OnTargetTutComplete += this.TutorialTargetComplete;

        TutorialHandler.I.OnMoveTutComplete += this.TutorialMoveComplete;
        TutorialHandler.I.OnEventFirstMoveInCoverSystem += this.FirstMovementInCover;
        TutorialHandler.I.OnEndPart2Tutorial += this.KillEveryoneInParking;

        TutorialCoverSystem.I.KillOneCop += this.KillOneCop;
        TutorialCoverSystem.I.KillTwoCop += this.KillTwoCop;

        TutorialMissionController.Instance.eDoor += this.EnterDoor;
        TutorialMissionController.Instance.ePart2 += this.FinalSceneInTutorial;

        TutorialMissionController.Instance.ENDENDEND += this.SwitchingToGame;

        TutorialMissionController.Instance.eSkipLevel += this.SkipTutorial;
        
        // Starts the clock that CheckSpeedPassGame reads when ENDENDEND fires.
        TestTimeThisMission.BeginGameSessionTimeAsFirstLevel();
    }

    void StartTutorialTurn()
    {
        // Unsubscribing first makes this a one-shot report; unlike the other handlers it calls
        // UserAnalytics directly instead of going through AfterAnalyticsCallMe.
        TutorialHandler.I.OnLooktutorialStart -= this.StartTutorialTurn;
        UserAnalytics.SendEvent("Событие на сцене tutorial: обучение поворота камеры началось");
    }

    void CompleteTutorialTurn()
    {
        TutorialHandler.I.OnLooktutorialComplete -= this.CompleteTutorialTurn;
        AfterAnalyticsCallMe("Событие на сцене tutorial: обучение поворота камеры завершено", false, false, true);
    }

    void CompleteTutorialMove()
    {
        TutorialHandler.I.OnMovetutorialComplete -= this.CompleteTutorialMove;
        AfterAnalyticsCallMe("Событие на сцене tutorial: обучение движению завершено", false, false, true);
    }

    void TutorialCombat()
    {
        TutorialHandler.I.OnCombatTutorial -= this.TutorialCombat;
        AfterAnalyticsCallMe("Событие на сцене tutorial: дошел до обучения стрельбе с укрытиями", false, false, true);
    }

    void TutorialTargetComplete()
    {
        TutorialHandler.I.OnTargetTutComplete -= this.TutorialTargetComplete;
        AfterAnalyticsCallMe("Событие на сцене tutorial: обучение прицеливанию завершено", false, false, true);
    }

    void TutorialMoveComplete()
    {
        TutorialHandler.I.OnMoveTutComplete -= this.TutorialMoveComplete;
        AfterAnalyticsCallMe("Событие на сцене tutorial: обучение укрытиям завершено", false, false, true);

        // These four per-input reports stay attached only from here until KillTwoCop removes them,
        // so they cover the run-up to the second cop.
        TutorialCoverSystem.I.ClickChooseCop += this.ClickChooseCop;
        TutorialCoverSystem.I.ClickButtonFire += this.ClickButtonFire;
        TutorialCoverSystem.I.PlayerBeginShoot += this.PlayerBeginShoot;
        TutorialCoverSystem.I.HoldButtonFire += this.HoldButtonFire;
        TutorialCoverSystem.I.KillTwoCop += this.CatchFinal;

        TutorialCoverSystem.I.OnTestKostili=true;
    }

    void ClickChooseCop(bool targetSelected)
    {
        // The bool is appended in its string form, True or False.
        AfterAnalyticsCallMe("Событие на сцене tutorial:(перед вторым копом) выбор цели, цель выбрана " + targetSelected, false, false, true);
    }

    void ClickButtonFire(bool pressed, bool TargetSelected)
    {
        AfterAnalyticsCallMe("Событие на сцене tutorial:(перед вторым копом) нажатие кнопки стрельбы " + pressed + ", цель выбрана " + TargetSelected, false, false, true);
    }

    void PlayerBeginShoot()
    {
        AfterAnalyticsCallMe("Событие на сцене tutorial:(перед вторым копом) персонаж начал стрелять", false, false, true);
    }

    void HoldButtonFire(bool hold)
    {
        AfterAnalyticsCallMe("Событие на сцене tutorial:(перед вторым копом) пользователь удерживал кнопку стрельбы дольше 1.5 сек, цель выбрана " + hold, false, false, true);
    }



    void CatchFinal()
    {
        TutorialCoverSystem.I.KillTwoCop -= this.CatchFinal;
        // If the fire button is still held when the second cop dies, the release is logged here
        // directly. KillTwoCop was subscribed earlier, so it runs first on the same event and has
        // already detached ClickButtonFire.
        if (TutorialCoverSystem.I.pressed)
        {
            ClickButtonFire(false, true);
        }
    }

    void FirstMovementInCover()
    {
        TutorialHandler.I.OnEventFirstMoveInCoverSystem -= this.FirstMovementInCover;
        AfterAnalyticsCallMe("Событие на сцене tutorial: перебежал от одной машины к другой", false, false, true);
    }

    void KillEveryoneInParking()
    {
        TutorialHandler.I.OnEndPart2Tutorial -= this.KillEveryoneInParking;
        AfterAnalyticsCallMe("Событие на сцене tutorial: убил всех копов на парковке", false, false, true);
    }

    void KillOneCop()
    {
        TutorialCoverSystem.I.KillOneCop -= this.KillOneCop;
        AfterAnalyticsCallMe("Событие на сцене tutorial: обучение стрельбе - убит первый коп", false, false, true);
    }

    void KillTwoCop()
    {
        TutorialCoverSystem.I.KillTwoCop -= this.KillTwoCop;
        AfterAnalyticsCallMe("Событие на сцене tutorial: обучение стрельбе завершено - убит второй коп", false, false, true);

        TutorialCoverSystem.I.ClickChooseCop -= this.ClickChooseCop;
        TutorialCoverSystem.I.ClickButtonFire -= this.ClickButtonFire;
        TutorialCoverSystem.I.PlayerBeginShoot -= this.PlayerBeginShoot;
        TutorialCoverSystem.I.HoldButtonFire -= this.HoldButtonFire;
        TutorialCoverSystem.I.OnTestKostili = false;
    }

    void EnterDoor()
    {
        TutorialMissionController.Instance.eDoor -= this.EnterDoor;
        AfterAnalyticsCallMe("Событие на сцене tutorial: зашел в дверь", false, false, true);
    }

    void FinalSceneInTutorial()
    {
        TutorialMissionController.Instance.ePart2 -= this.FinalSceneInTutorial;
        // ePart2 is raised when checkpoint index 6 warps the player to the parking part.
        AfterAnalyticsCallMe("Событие на сцене tutorial: дошел до сцены на парковке", true, true, true);
    }


    void SwitchingToGame()
    {
        TutorialMissionController.Instance.ENDENDEND -= this.SwitchingToGame;
        // The time band is reported before the scene-switch message.
        CheckSpeedPassGame();
        AfterAnalyticsCallMe("Событие на сцене tutorial: переход на game сцену", false, false, true);
    }

    void CheckSpeedPassGame()
    {
        float f = TestTimeThisMission.TotalTimeThisLevel();
            
        // Example: 148 seconds fails f < 100, passes 100 < f <= 150, and reports the 100-150 band.
        if(f < 100)                  AfterAnalyticsCallMe("Событие на сцене tutorial: сцена пройдена меньше, чем за 100 секунд(читер)", false, false, true);
        else if (f > 100 && f <= 150) AfterAnalyticsCallMe("Событие на сцене tutorial: сцена пройдена за 100-150 секунд", false, false, true);
        else if (f > 150 && f <= 200) AfterAnalyticsCallMe("Событие на сцене tutorial: сцена пройдена за 150-200 секунд", false, false, true);
        else if (f > 200 && f <= 300) AfterAnalyticsCallMe("Событие на сцене tutorial: сцена пройдена за 200-300 секунд", false, false, true);
        else if (f > 300)             AfterAnalyticsCallMe("Событие на сцене tutorial: сцена пройдена больше, чем за 300 секунд", false, false, true);
    }

    void SkipTutorial()
    {
        TutorialMissionController.Instance.eSkipLevel -= this.SkipTutorial;
        AfterAnalyticsCallMe("Событие на сцене tutorial: пропустил сцену", true, true, true);
    }

    public void AfterAnalyticsCallMe(string messageForAnalytics, bool firstOption, bool secondOption, bool sendToAnalytics)
    {
        // Sends only when sendToAnalytics is true; every caller in this class passes true.
        if (sendToAnalytics == true)          UserAnalytics.SendEvent(messageForAnalytics);
    }
}
