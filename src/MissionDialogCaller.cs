using System;

/// <summary>
/// A phone call that offers a story mission: answering plays the call's dialog (part and number of
/// MissionsDialogs) and starts the mission when it ends; rejecting runs the reject action. It rings
/// on the call panel that can be rejected (MobilePhoneUI), whose reject the missions' analytics hear.
/// </summary>
public class MissionDialogCaller : Caller
{
    private readonly int m_Part;
    private readonly int m_Dialog;
    private readonly Action m_OnAnswer;
    private readonly Action m_OnReject;
    private readonly Action m_OnDialogEnd;

    public MissionDialogCaller(string npcName, int part, int dialog, Action onAnswer, Action onReject, Action onDialogEnd)
        : base(npcName, MobilePhoneControl.CALL_TYPE_SIMPSON_CALLER)
    {
        m_Part = part;
        m_Dialog = dialog;
        m_OnAnswer = onAnswer;
        m_OnReject = onReject;
        m_OnDialogEnd = onDialogEnd;
    }

    public override void Start()
    {
        if (m_OnAnswer != null)
        {
            m_OnAnswer();
        }

        MissionsDialogs.ShowDialog(m_Part, m_Dialog, m_OnDialogEnd, true);
    }

    public override void Cancel()
    {
        if (m_OnReject != null)
        {
            m_OnReject();
        }
    }
}
