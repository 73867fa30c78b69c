/*
 * Fills one mission entry of the task list from a MissionTaskInfo, and shows or hides the entry by
 * toggling its own GameObject. Show(TasksPanelUI) only stores the owning panel. ClickSkipButton
 * later forwards to that panel, so Show(TasksPanelUI) must run before the skip button is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionTaskPanel : MonoBehaviour
{
    public Text Name;
    public Text Description;
    public Text Timer;
    public Text PercentProgress;
    public Text Giver;
    public Image MissionIcon;
    public Text[] RewardText;
    public Slider ProgressCount;
    public Slider ProgressTimer;
    public GameObject TimerPanel;
    public GameObject[] RewardElements;

    private TasksPanelUI _tasksPanelUI;

    public void Show(TasksPanelUI tasksPanel)
    {
        _tasksPanelUI = tasksPanel;
    }

    void Active(bool state)
    {
        gameObject.SetActive(state);
    }

    public void Hide()
    {
        Active(false);
    }

    public void Show(MissionTaskInfo Info)
    {
        Active(true);
        MissionIcon.sprite = IconsData.GetIconMission(Info.icon);
        Name.text = Info.Name;
        Giver.text = Info.Giver;
        Description.text = Info.Description;
        {
            Text textUI;
            // Slots are walked by RewardText length. Slot i gets "+" and the reward when
            // Info.Reward has an entry i, and its RewardElements object is shown or hidden to
            // match. With 3 slots and 2 rewards, slots 0 and 1 show and slot 2 hides.
            for (int i = 0; i < RewardText.Length; i++)
            {
                textUI = RewardText[i];
                bool isUse = false;
                if (i < Info.Reward.Length)
                {
                    isUse = true;
                    if (textUI != null)
                    {
                        textUI.text = "+" + Info.Reward[i];
                    }
                }
                if (i < RewardElements.Length && RewardElements[i] != null)
                {
                    RewardElements[i].SetActive(isUse);
                }
            }
        }

        ProgressCount.value = Info.Progress;
        // The percent is read back from the slider, so it follows the slider's clamping and
        // truncates: 0.456 gives 45%.
        PercentProgress.text = ((int)(ProgressCount.value * 100f)).ToString() + "%";
        TimerPanel.SetActive(Info.Timed);
        Timer.enabled = Info.Timed;
        if (ProgressTimer)
        {
            ProgressTimer.enabled = Info.Timed;
        }
        if (Info.Timed)
        {
            Timer.text = Info.Timer;
            if (ProgressTimer)
            {
                ProgressTimer.value = Info.TimerProgress;
            }
        }
    }

    /// <summary>
    /// Вызывается кнопкой пропуска задания
    /// </summary>
    public void ClickSkipButton()
    {
        _tasksPanelUI.ClickSkipButton();
    }
}
