// The hero's part of the city: the on-screen controls that drive the hero (the move joystick,
// the look touch pad and the character's buttons). Blank art; positions in screen pixels of the
// default 1920x1080 screen (an overlay canvas: world position = screen position).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void CityHero()
    {
        HeroControls();
    }

    /// <summary>
    /// The canvas "HeroControls" with "MoveJoystick" (MobileJoystick, bottom left), "LookTouchPad"
    /// (TouchPad, the right half) and "ButtonsCharControl" (UIPointerDownUpElements: ids 0-2 the
    /// character's actions, 3 jump, bottom right).
    /// </summary>
    static void HeroControls()
    {
        GameObject canvas = new GameObject("HeroControls", typeof(RectTransform));
        canvas.AddComponent<Canvas>();

        RectTransform joy = UIRect("MoveJoystick", canvas.transform, new Vector2(250, 250), new Vector2(300, 300));
        joy.gameObject.AddComponent<Image>();
        MobileJoystick joystick = joy.gameObject.AddComponent<MobileJoystick>();
        joystick.Radius = 150;
        joystick.Stick = UIRect("Stick", joy, new Vector2(250, 250), new Vector2(120, 120));
        joystick.Stick.gameObject.AddComponent<Image>();

        RectTransform pad = UIRect("LookTouchPad", canvas.transform, new Vector2(1440, 540), new Vector2(960, 1080));
        pad.gameObject.AddComponent<Image>();
        pad.gameObject.AddComponent<TouchPad>();

        RectTransform buttons = UIRect("ButtonsCharControl", canvas.transform, new Vector2(1650, 250), new Vector2(500, 500));
        UIPointerDownUpElements elements = buttons.gameObject.AddComponent<UIPointerDownUpElements>();
        elements.Elements = new UIPointerDownUpElements.Element[4];
        for (int id = 0; id < elements.Elements.Length; id++)
        {
            RectTransform b = UIRect("Button" + id, buttons, new Vector2(1500 + 100 * id, 150 + 60 * id), new Vector2(90, 90));
            elements.Elements[id] = new UIPointerDownUpElements.Element { ID = id, Image = b.gameObject.AddComponent<Image>() };
        }
    }

    static RectTransform UIRect(string name, Transform parent, Vector2 position, Vector2 size)
    {
        RectTransform rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        rt.SetParent(parent, false);
        rt.position = position;
        rt.sizeDelta = size;
        return rt;
    }
}
