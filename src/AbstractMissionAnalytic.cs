/*
 * Base class for per-mission analytics. Each subclass sets tagM in its constructor and implements
 * Active to attach or detach its handlers on game events. Every handler sends its text through
 * Message, which puts tagM in front and passes the result to UserAnalytics.SendEvent. The static
 * name strings are shared by all subclasses and are filled through the Init methods. Shared
 * helpers attach the call-answer and teleport-window events with the same remove-then-add pattern
 * that the subclasses use.
 */
using UnityEngine;

public abstract class AbstractMissionAnalytic : IClientLog
{
    /// <summary>
    /// These are static, so one value serves every subclass. They stay null until InitZ runs, and
    /// C# concatenation treats null as an empty string, so messages built from them would then
    /// simply leave out the name.
    /// </summary>
    protected static string Z;
    protected static string Z_a;
    protected static string Z_y;
    protected static string Z_om;

    protected static string Tommy;
    protected static string Mortinas_a;

    /// <summary>
    /// This prefix goes in front of every message, and each shown subclass assigns it in its
    /// constructor.
    /// </summary>
    protected string tagM;

    private bool m_Log;

    public static void InitZ(string z, string z_a, string z_y, string z_om)
    {
        Z = z;
        Z_a = z_a;
        Z_y = z_y;
        Z_om = z_om;
    }

    public static void InitTommy(string tommy)
    {
        Tommy = tommy;
    }

    public static void InitMortinas(string m)
    {
        Mortinas_a = m;
    }

    public abstract void Active(bool state);

    ~AbstractMissionAnalytic()
    {
        ActiveTeleportWindowAnalytic(false);
    }

    protected void Message(string mes)
    {
        // Example: a tagM of "<Mission Truck> " with the text "Игрок убит" sends "<Mission Truck>
        // Игрок убит". A null tagM concatenates as empty.
        UserAnalytics.SendEvent(tagM + mes);
    }

    protected void PlayerAnswerCall()
    {
        Message("Игрок принял звонок");
    }

    protected void PlayerSkipCall()
    {
        Message("Игрок скипнул звонок");
    }

    protected void ActiveCallerAnalytic(bool state)
    {
        // Both handlers are removed first, and removing a handler that is not attached does
        // nothing. So repeated calls never stack duplicates, and true leaves exactly one of each
        // attached.
        MiniKostilMissionController.I.ClickAnswer -= PlayerAnswerCall;
        MiniKostilMissionController.I.ClickReject -= PlayerSkipCall;
        if (state)
        {
            MiniKostilMissionController.I.ClickAnswer += PlayerAnswerCall;
            MiniKostilMissionController.I.ClickReject += PlayerSkipCall;
        }
    }

    protected void ActiveTeleportWindowAnalytic(bool state)
    {
        MissionAnalyticHelper.TeleportWindowChange -= PlayerTeleportToBegin;
        if (state)
        {
            MissionAnalyticHelper.TeleportWindowChange += PlayerTeleportToBegin;
        }
    }

    /// <summary>
    /// A message is sent only for Show, or for Hide paired with Accept, Cancel, Exit or Ignore.
    /// Cancel and Exit are reported as the same refusal, and any other combination is dropped
    /// without a message.
    /// </summary>
    protected void PlayerTeleportToBegin(WindowState state, UserAction action)
    {
        if (state == WindowState.Show)
        {
            Message("Показалось окно телепорта");
        }
        else if (state == WindowState.Hide)
        {
            if (action == UserAction.Accept)
            {
                Message("Игрок телепортировался");
            }
            else if (action == UserAction.Cancel || action == UserAction.Exit)
            {
                Message("Игрок отказался телепортироваться");
            }
            else if (action == UserAction.Ignore)
            {
                Message("Игрок проигнорировал телепорт");
            }
        }
    }

    public void SetLog(bool state)
    {
        m_Log = state;
    }
}
