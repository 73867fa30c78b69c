// The hero's part of the city: the on-screen controls that drive the hero (the move joystick,
// the look touch pad and the character's buttons), the hero's character body with the player's
// parts (Player, PlayerController) and the camera rig that follows it (FreeLookCam under
// CameraSwitcher, the camera tagged MainCamera). Blank art; positions in screen pixels of the
// default 1920x1080 screen (an overlay canvas: world position = screen position).
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;

public static partial class Scenes
{
    static partial void CityHero()
    {
        HeroControls();
        GameObject hero = HeroBody("Hero", Vector3.zero);
        hero.tag = "Player";
        hero.AddComponent<Player>();
        hero.AddComponent<PlayerController>().PlayerTarget = hero.GetComponent<CharacterInfo>();
        hero.AddComponent<PlayerSoundControl>();
        HeroCamera();
    }

    /// <summary>
    /// A character's body as the game's characters hold one: animator with the bones the game
    /// hangs things on (children named after the bones), rigidbody, capsule, a body limb, the
    /// animator's wrapper, IK, the mover, CharacterInfo, inventory, the character's own reactions
    /// (Character), its AI with its navigation agent and the getting into vehicles. The weapons'
    /// builder adds the combat parts (life, combat, effects).
    /// </summary>
    public static GameObject HeroBody(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.layer = 12; // the characters' layer: KillThemAll's and ExplosionDamage.DamageMask's, not the get-up check's 29/30
        Animator anim = go.AddComponent<Animator>();
        go.AddComponent<Rigidbody>();
        CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
        capsule.height = 1.8f;
        capsule.center = new Vector3(0, 0.9f, 0);
        HeroChild(go, "Hips", new Vector3(0, 1f, 0));
        HeroChild(go, "Spine", new Vector3(0, 1.15f, 0));
        HeroChild(go, "Chest", new Vector3(0, 1.35f, 0));
        HeroChild(go, "Head", new Vector3(0, 1.7f, 0));
        HeroChild(go, "Neck", new Vector3(0, 1.5f, 0));
        HeroChild(go, "LeftHand", new Vector3(-0.3f, 1.2f, 0.3f));
        HeroChild(go, "RightHand", new Vector3(0.3f, 1.2f, 0.3f));
        SkinnedMeshRenderer skin = HeroChild(go, "Mesh", Vector3.zero).AddComponent<SkinnedMeshRenderer>();
        skin.sharedMesh = new Mesh();
        skin.sharedMaterial = new Material(Shader.Find("Standard"));
        GameObject body = HeroChild(go, "Body", new Vector3(0, 1, 0));
        body.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1.6f, 0.4f);
        body.AddComponent<CharacterLimb>().Limb = TypeCharacterLimb.Body;
        go.AddComponent<AnimatorWrapper>();
        IKController ik = go.AddComponent<IKController>();
        ik.tl = new IKController.UnitLookIK(anim);
        ik.AimIK = new AnimationIK.IKAim();
        go.AddComponent<ThirdPersonCharacter>();
        CharacterInfo info = go.AddComponent<CharacterInfo>();
        go.AddComponent<CharacterInventory>();
        go.AddComponent<Character>();
        ImprovedAICharacterControl ai = go.AddComponent<ImprovedAICharacterControl>();
        ai.Character = info;
        ai.Agent = go.AddComponent<NavMeshAgent>();
        go.AddComponent<VisualGetInCar>();
        return go;
    }

    /// <summary>
    /// "CameraRig": CameraSwitcher and FreeLookCam, which follows the hero and turns with the look
    /// touch pad, its wall clip guard; child 0 the pivot, under it the camera tagged MainCamera.
    /// </summary>
    static void HeroCamera()
    {
        GameObject rig = new GameObject("CameraRig");
        FreeLookCam look = rig.AddComponent<FreeLookCam>();
        ShopSet(look, "TPad", GameObject.Find("LookTouchPad").GetComponent<TouchPad>());
        ShopSet(look, "protect", rig.AddComponent<ProtectCameraFromWallClip>());
        GameObject cam = HeroChild(HeroChild(rig, "Pivot", look.pivotPos), "MainCamera", look.camPos);
        cam.AddComponent<Camera>();
        cam.tag = "MainCamera";
        rig.AddComponent<CameraSwitcher>().MainCamera = look;
    }

    static GameObject HeroChild(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = localPosition;
        return child;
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
