/*
 * Extends UILabelWithIncrementEffect so that a GemsButton callback with state false opens the
 * pause panel's gems panel and logs an analytics event. A true state or a missing pause panel does
 * nothing.
 */
using UnityEngine;

public sealed class UIGemsLabel : UILabelWithIncrementEffect
{
    public UIPointerDownUpElements GemsButton;

    protected override void InitAwake()
    {
        base.InitAwake();
        GemsButton.Callback += OnClickGemsButton;
    }

    private void OnClickGemsButton(int id, bool state)
    {
        if (state)
        {
            return;
        }

        if (UIPausePanel.I == null || UIPausePanel.I.gameObject == null)
        {
            return;
        }

        UIPausePanel.I.GemsPanel.Active(true);
        UserAnalytics.SendEvent("USER_ACTION_EVENTS:{ Open GemsPanel OnClick Game_Crystal }");
    }
}
