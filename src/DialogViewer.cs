using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows dialogs line by line: story dialogs in the big panel, which the player may skip, and short
/// messages in the small one. Dialogs wait in a queue; each line stays for its time, counted in
/// real time so a dialog that pauses the game still runs. OnDialogWasShown is raised, and the
/// dialog's own callback run, from Update after the last line, never inside the call that shows it.
/// </summary>
public class DialogViewer : MonoBehaviour
{
    public static DialogViewer I;

    public struct RecordDialog
    {
        public string Text;
        public float Time;

        public RecordDialog(string text, float time)
        {
            Text = text;
            Time = time;
        }
    }

    private class Dialog
    {
        public RecordDialog[] Lines;
        public bool Mini;
        public bool Pause;
        public Action End;
    }

    [SerializeField] private UIPanelMacroDialog m_DialogPanel;
    [SerializeField] private UIPanelMiniDialog m_MessagePanel;

    private readonly Queue<Dialog> m_Queue = new Queue<Dialog>();
    private Dialog m_Current;
    private int m_Line;
    private float m_TimeLeft;

    public event Action OnDialogWasShown;

    /// <summary>
    /// While set (the game is in the background), the current line's time stands still.
    /// </summary>
    public bool DeepPaused { get; set; }

    public bool IsDialogShow
    {
        get { return m_Current != null; }
    }

    private void Awake()
    {
        I = this;
    }

    private void OnEnable()
    {
        if (m_DialogPanel != null && m_DialogPanel.SkipButton != null)
        {
            m_DialogPanel.SkipButton.Callback += OnSkip;
        }
    }

    private void OnDisable()
    {
        if (m_DialogPanel != null && m_DialogPanel.SkipButton != null)
        {
            m_DialogPanel.SkipButton.Callback -= OnSkip;
        }
    }

    private void Start()
    {
        HidePanels();
    }

    private void OnDestroy()
    {
        if (I == this)
        {
            I = null;
        }
    }

    public void AddDialog(string text, bool pause, float time)
    {
        ShowMessages(new string[] { text }, pause, time);
    }

    /// <summary>
    /// Short messages in the small panel, each for the given time.
    /// </summary>
    public void ShowMessages(string[] texts, bool pause, float time)
    {
        RecordDialog[] lines = new RecordDialog[texts.Length];
        for (int i = 0; i < texts.Length; i++)
        {
            lines[i] = new RecordDialog(texts[i], time);
        }

        Show(lines, true, pause, null);
    }

    public void Show(RecordDialog[] lines, bool mini, bool pause, Action end)
    {
        m_Queue.Enqueue(new Dialog { Lines = lines, Mini = mini, Pause = pause, End = end });

        if (m_Current == null)
        {
            NextDialog();
        }
    }

    /// <summary>
    /// Drops the shown dialog and the waiting ones; their callbacks are not run.
    /// </summary>
    public void Hide()
    {
        m_Queue.Clear();

        if (m_Current != null && m_Current.Pause)
        {
            TimeManager.SetPause(false);
        }

        m_Current = null;
        HidePanels();
    }

    private void Update()
    {
        if (m_Current == null || DeepPaused)
        {
            return;
        }

        m_TimeLeft -= Time.unscaledDeltaTime;

        if (m_TimeLeft <= 0f)
        {
            NextLine();
        }
    }

    private void OnSkip(int id, bool down)
    {
        if (down && m_Current != null && !m_Current.Mini)
        {
            NextLine();
        }
    }

    private void NextDialog()
    {
        m_Current = m_Queue.Dequeue();
        m_Line = -1;
        m_TimeLeft = 0f;

        if (m_Current.Pause)
        {
            TimeManager.SetPause(true);
        }

        // An empty dialog ends on the next Update.
        if (m_Current.Lines.Length > 0)
        {
            NextLine();
        }
    }

    private void NextLine()
    {
        m_Line++;

        if (m_Line >= m_Current.Lines.Length)
        {
            EndDialog();
            return;
        }

        RecordDialog line = m_Current.Lines[m_Line];
        m_TimeLeft = line.Time;

        if (m_Current.Mini)
        {
            if (m_MessagePanel != null)
            {
                m_MessagePanel.SetStringNewDialog(line.Text);
            }
        }
        else if (m_DialogPanel != null)
        {
            m_DialogPanel.Set(line.Text);
        }
    }

    private void EndDialog()
    {
        Dialog shown = m_Current;
        m_Current = null;
        HidePanels();

        if (shown.Pause)
        {
            TimeManager.SetPause(false);
        }

        if (shown.End != null)
        {
            shown.End();
        }

        if (OnDialogWasShown != null)
        {
            OnDialogWasShown();
        }

        if (m_Current == null && m_Queue.Count > 0)
        {
            NextDialog();
        }
    }

    private void HidePanels()
    {
        if (m_DialogPanel != null)
        {
            m_DialogPanel.Active(false);
        }

        if (m_MessagePanel != null)
        {
            m_MessagePanel.Active(false);
        }
    }
}
