using UnityEngine;

/// <summary>
/// The icons of the side missions, by OSM.OSMIconMission: one sprite named after each icon in
/// Resources/Icons/Missions.
/// </summary>
public static class IconsData
{
    const string Folder = "Icons/Missions/";

    public static Sprite GetIconMission(int icon)
    {
        return Resources.Load<Sprite>(Folder + (OSM.OSMIconMission)icon);
    }
}
