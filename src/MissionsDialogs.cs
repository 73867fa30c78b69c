using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The story dialogs, found by the part of the story (0 the first mission, 1 the second, 2 the
/// rest) and their number in it, or by name (Str), and the names the mission texts use. The lines
/// are read from Resources/Dialogs/Missions, one line of a dialog a row:
/// "key seconds|RU text|EN text", the key "part.id" or the name. A dialog with no lines still ends
/// (and calls back) on the viewer's next frame.
/// </summary>
public static class MissionsDialogs
{
    private const string DialogsPath = "Dialogs/Missions";

    private class Line
    {
        public float Time;
        public string RU;
        public string EN;
    }

    private static Dictionary<string, List<Line>> s_Dialogs;

    /// <summary>
    /// Reads the dialogs again and hands the characters' names, in the current language, to the
    /// mission texts.
    /// </summary>
    public static void Load()
    {
        s_Dialogs = new Dictionary<string, List<Line>>();
        TextAsset asset = Resources.Load<TextAsset>(DialogsPath);

        if (asset != null)
        {
            foreach (string row in asset.text.Split('\n'))
            {
                string[] cells = row.Trim().Split('|');
                string[] head = cells[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                if (cells.Length < 3 || head.Length < 2 || head[0].StartsWith("#"))
                {
                    continue;
                }

                string key = head[0];
                List<Line> lines;
                if (!s_Dialogs.TryGetValue(key, out lines))
                {
                    lines = new List<Line>();
                    s_Dialogs[key] = lines;
                }

                lines.Add(new Line
                {
                    Time = float.Parse(head[1], System.Globalization.CultureInfo.InvariantCulture),
                    RU = cells[1].Trim(),
                    EN = cells[2].Trim()
                });
            }
        }

        bool ru = StaticData.RUL;
        MiniKostilMissionController.SetZed(ru ? "Зед" : "Zed");
        PrilaVan.IMission.SetText(ru ? "Зед" : "Zed", ru ? "Зеда" : "Zed", ru ? "Зеду" : "Zed", ru ? "Зедом" : "Zed");
        PrilaVan.IMission.SetText(ru ? "Томми" : "Tommy");
        PrilaVan.IMission.SetText1(ru ? "Мортинаса" : "Mortinas");
    }

    /// <summary>
    /// A story dialog in the big panel; pause stops the game while it is shown.
    /// </summary>
    public static void ShowDialog(int part, int id, Action end = null, bool pause = false)
    {
        Show(Key(part, id), false, pause, end);
    }

    /// <summary>
    /// A short line in the small panel.
    /// </summary>
    public static void ShowBubble(int part, int id, Action end = null, bool pause = false)
    {
        Show(Key(part, id), true, pause, end);
    }

    /// <summary>
    /// A named dialog (Str) in the window of the given type: the tip window is the small panel.
    /// </summary>
    public static void AddDialogByType(PrilaVan.DialogMissionWindowType type, string name, Action end, bool pause)
    {
        Show(name, type == PrilaVan.DialogMissionWindowType.PCD_TIP, pause, end);
    }

    private static string Key(int part, int id)
    {
        return part + "." + id;
    }

    private static void Show(string key, bool mini, bool pause, Action end)
    {
        if (s_Dialogs == null)
        {
            Load();
        }

        List<Line> lines;
        s_Dialogs.TryGetValue(key, out lines);

        DialogViewer.RecordDialog[] records = new DialogViewer.RecordDialog[lines == null ? 0 : lines.Count];
        for (int i = 0; i < records.Length; i++)
        {
            records[i] = new DialogViewer.RecordDialog(StaticData.RUL ? lines[i].RU : lines[i].EN, lines[i].Time);
        }

        DialogViewer.I.Show(records, mini, pause, end);
    }
}
