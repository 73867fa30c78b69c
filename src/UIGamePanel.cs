/*
 * Switches the in-game HUD between on-foot and vehicle controls and turns its button presses into
 * UserInterfaceCallback calls. Awake publishes the instance. Start wires the button callbacks and
 * subscribes to the player's vehicle, death, respawn and pause events, which OnDestroy removes
 * again. The static tank event is tied to OnEnable and OnDisable instead. The whole panel hides
 * itself while the pause panel or the info tabs are open and after death, and each enable or
 * disable raises Activity.
 */
using System;
using UnityEngine;

public class UIGamePanel : MonoBehaviour
{
    public static UIGamePanel I;

    [Header("CarControl")]
    public GameObject VehiclePanel;
    public UIPointerDownUpElements VehicleSeatButton;

    public bool IsCarUI => VehiclePanel.activeSelf;
    public void switchCarUI(bool onoff) => VehiclePanel.SetActive(onoff);

    public UIPointerDownUpElements ButtonsVehicleControl;
    public ButtonAttack VehicleButtonAttack;

    public CarEnterButton CEB;

    public event Action<bool> Activity;

    //Экран транспорта

    [Header("CharControl")]
    public GameObject Char;
    public UIPointerDownUpElements ButtonsCharControl;
    public ButtonAttack AttackButton;
    public GameObject ButtonAim;


    //Экран для тачскрина
    public TouchPad LookTouchPad;
    public MobileJoystick MoveJoystick;

    //Экран событий карты......

    [Header("MapControl")]
    public UIPointerDownUpElements ButtonMiniMap;
    public GameObject MiniMap;
    public TabButtonsControl InfoGame;
    public event Action ClickButtonMiniMap;

    /// <summary>
    /// Shows or hides the minimap, as while a mission holds the player in a car.
    /// </summary>
    public void ActiveMap(bool state) => MiniMap.SetActive(state);


    [Header("Misc")]
    [Header("MobileControl")]
    public UIPanelPackage PackagesPanel;
    public UIPointerDownUpElements GemsButtonLabel;
    public UIGemsPanel GemsPanel;
    public UIPanelChooseWeaponInGame UIChooseWeapon;
    public GameObject Stars;

    /// <summary>
    /// Shows or hides the police stars.
    /// </summary>
    public void SwitchStarsActive(bool state) => Stars.SetActive(state);


    private void Awake()
    {
        I = this;
    }

    public event Action<int, bool> ClickButtonAttack;

    void SwitchVehicleSeat(VehicleInfo veh)
    {

        // The ads prompt is cleared first, so it stays hidden for a null vehicle or any vehicle
        // that fails the check below.
        CEB.ShowAds(false);
        if (veh == null)
            return;

        if (veh.ID.ID == 19)
        {
            PrilaVan.MoveTowerTank mtt = veh.GO.GetComponent<PrilaVan.MoveTowerTank>();
            if (mtt != null)
            {
                // Shown only for the ID 19 vehicle whose MoveTowerTank reports IsFindPlayerTank; a
                // missing component leaves it hidden.
                if (mtt.IsFindPlayerTank)
                    CEB.ShowAds(true);
            }
        }

    }

    private void Start()
    {
        // Each button handler gets an index and a flag, and every one except the attack handler
        // acts only on the call whose flag is false; the attack handler passes both values on.
        ButtonsCharControl.Callback += ClickMBOnTransport;

        AttackButton.Callback += OnClickAttack;

        ButtonMiniMap.Callback += ClickButtonMap;

        if (VehicleSeatButton != null)
            VehicleSeatButton.Callback += ClickOtthofVehicle;


        if (PlayerController.Can)
        {
            PlayerController.I.VehicleControl.ActivityVehicle += SwitchCharAndVehc;
            PlayerController.I.VehicleControl.SetVeh += updateSeatIcon;
            PlayerController.I.VehicleControl.SetVehIcon += updateSeatIcon;
        }

        if (InfoGame != null)
            InfoGame.OnActive += InfoGame_OnActive;


        GlobalEventInGame.PlayerIsDeath += PlayerIsDeath;
        GlobalEventInGame.PlayerRespawn += PlayerTrueRespawn;

        if (GemsButtonLabel != null)
            GemsButtonLabel.Callback += GemsButtonClick;

        // The enter-vehicle button stays hidden until a SetVeh or SetVehIcon event reports a
        // vehicle.
        CEB.Active(false);

        if (VehicleButtonAttack != null)
        {
            VehicleButtonAttack.Callback += OnClickAttack;
            VehicleButtonAttack.SetShoot();
            VehicleButtonAttack.SetButtonActive((int)TabPanelButtons.Jump, true);
        }

        if (UIPausePanel.I)
            UIPausePanel.I.Activity += UIPausePanel_Activity;

    }

    private void OnEnable()
    {
        Activity?.Invoke(true);
        // This is a static event, so OnDisable removes it again to keep it from reaching a
        // disabled or destroyed panel.
        PrilaVan.MoveTowerTank.PlayerSeatInTank += MoveTowerTank_PlayerSeatInTank;
    }

    private void OnDisable()
    {
        Activity?.Invoke(false);
        PrilaVan.MoveTowerTank.PlayerSeatInTank -= MoveTowerTank_PlayerSeatInTank;
    }

    private void OnDestroy()
    {
        if (PlayerController.Can && PlayerController.I != null)
        {
            PlayerController.I.VehicleControl.ActivityVehicle -= SwitchCharAndVehc;
            PlayerController.I.VehicleControl.SetVeh -= updateSeatIcon;
            PlayerController.I.VehicleControl.SetVehIcon -= updateSeatIcon;
        }

        GlobalEventInGame.PlayerIsDeath -= PlayerIsDeath;
        GlobalEventInGame.PlayerRespawn -= PlayerTrueRespawn;

        if (UIPausePanel.I)
            UIPausePanel.I.Activity -= UIPausePanel_Activity;
    }

    void UIPausePanel_Activity(int id, bool act)
    {
        // Hides the HUD while any pause-panel element is open and shows it again when that element
        // closes.
        gameObject.SetActive(!act);
    }

    void MoveTowerTank_PlayerSeatInTank(bool can)
    {
        if (VehicleButtonAttack != null)
            VehicleButtonAttack.gameObject.SetActive(can);
    }
    private void GemsButtonClick(int id, bool act)
    {
        if (act) return;

        if (GemsPanel)
            GemsPanel.Active(true);
    }

    void PlayerIsDeath()
    {
        DialogViewer.I.Hide();
        // Disabling the panel also raises Activity(false) and drops the tank subscription through
        // OnDisable.
        gameObject.SetActive(false);
    }

    void PlayerTrueRespawn()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The vehicle overload shows the enter button for a non-null vehicle, then refreshes the ads
    /// prompt for that vehicle.
    /// </summary>
    void updateSeatIcon(VehicleInfo veh) {
        CEB.Active(veh != null);
        SwitchVehicleSeat(veh);
    }

    void updateSeatIcon(bool vehCan)
    {
        CEB.Active(vehCan);
    }

    void ClickOtthofVehicle(int arg1, bool arg2)
    {
        if (arg2) return;

		UserInterfaceCallback.buttonExitVehicle();
    }

    void InfoGame_OnActive(int arg1, bool arg2)
    {
        // The info tabs and the HUD are exclusive; opening the tabs also raises
        // ClickButtonMiniMap.
        gameObject.SetActive(!arg2);
        if (arg2)
            ClickButtonMiniMap?.Invoke();
    }

    void ClickButtonMap(int arg1, bool arg2)
    {
        if (arg2) return;

        InfoGame.Active(true);
    }

    /// <summary>
    /// At the scene's start: the vehicle's controls hidden at once, the hero starts on foot.
    /// </summary>
    public void HideInstantly()
    {
        VehiclePanel.SetActive(false);
    }

    public void switchChar()
    {
        Char.SetActive(true);
        if (VehiclePanel != null)
            VehiclePanel.SetActive(false);
    }

    void ClickMBOnTransport(int arg1, bool arg2)
    {
        if (arg2) return;

        // Indexes 0 to 2 are character actions and 3 is jump; any other index is ignored.
        switch (arg1)
        {
            case 0: UserInterfaceCallback.buttonCharAction0(); break;
            case 1: UserInterfaceCallback.buttonCharAction1(); break;
			case 2:	UserInterfaceCallback.buttonCharAction2(); break;	
			case 3: UserInterfaceCallback.buttonJump(); break;            
            default:
                break;
        }
    }

    void OnClickAttack(int pointer, bool state)
    {
		UserInterfaceCallback.buttonAttack(pointer, state);
    }

    public void SetWeaponDescription(ChooseWeaponData data)
    {
        UIChooseWeapon.UpdatePanelChooseWeaponInGame(UIChooseWeapon.Center, (int)data.SubType, data.IsLabel, data.Description);
    }

    public void SwitchWeapon(ChooseWeaponData data)
    {
        UIChooseWeapon.UpdatePanelChooseWeaponInGame(UIChooseWeapon.Center, (int)data.SubType,data.IsLabel, data.Description);

        if(data.SubType == WeaponsSubTypes.FISTS)
        {
            AttackButton.SetHands();
            AttackButton.Active(false);
            // With fists the attack button is hidden and element 3 of the character buttons is set
            // off; any other weapon sets that element on.
            ButtonsCharControl.SetStatePointerDownUp(3, false);
        }

        else
        {
            AttackButton.SetShoot();
            AttackButton.Active(true);
            ButtonsCharControl.SetStatePointerDownUp(3, true);
        }

        ButtonAim.SetActive(data.SubType == WeaponsSubTypes.SNIPER);

        // Every weapon change clears the aim tab and turns sniper control Off, so a newly chosen
        // sniper starts unaimed.
        AttackButton.SetButtonActive((int)TabPanelButtons.Aim, false);
        Weapons.SniperRifleControl.I.State = Weapons.SniperControlState.Off;

    }

    void SwitchCharAndVehc(bool arg)
    {
        // A true arg means the player is in a vehicle: the character controls, packages, attack
        // button and weapon choice hide. The vehicle panel and the enter button's in-car state
        // turn on.
        Char.SetActive(!arg);
        VehiclePanel.SetActive(arg);

        PackagesPanel.Active(!arg);
        AttackButton.Active(!arg);

        CEB.SetInCar(arg);

        UIChooseWeapon.ButtonsChooseWeapon.switchActive(!arg);
    }
}
