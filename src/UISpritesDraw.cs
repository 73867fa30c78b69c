/*
 * Shows a count as a row of icons, drawing the first value images with OnSprite and the rest with
 * OffSprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UISpritesDraw : ActivityTemplate
{
    public const string NameSprite = "Icon";

    [NonSerialized, HideInInspector]
    public Image[] Sprites;

    [Header("Get Images from childs with \"Icon\" name")]
    public Sprite OnSprite;
    public Sprite OffSprite;

    public void Set(int value)
    {
        // With 3 icons, Set(2) draws two on and one off.
        for (int i = 0; i < value; ++i)
            Sprites[i].sprite = OnSprite;

        for (int i = value; i < Sprites.Length; ++i)
            Sprites[i].sprite = OffSprite;
    }

    protected override void InitAwake()
    {
        base.InitAwake();
        InitSprites();
    }

    void InitSprites()
    {
        var sprs = GetComponentsInChildren<Image>(true);
        var i = 0;
        // Compacts the matching children to the front of the same array: for children Icon, Bg,
        // Icon, i ends at 2.
        for (int j = 0; j < sprs.Length; ++j)
            if (sprs[j].name == NameSprite) sprs[i++] = sprs[j];

        // Trims the array to the matches, including inactive children.
        Sprites = new Image[i];

        for (int j = 0; j < i; ++j)
            Sprites[j] = sprs[j];
    }
}
