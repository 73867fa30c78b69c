/*
 * Drives weapon switching for the player's weapon controller from two places: the in-game
 * prev/next/open buttons, and a pause panel that lists every weapon subtype. Two lookup tables fix
 * the cycling order of subtypes for prev/next. The typeChooseWeapon mode (Game or Pause) decides
 * which UI the weapon change events refresh. When ChangeWeaponOnHeroAfterDeactivePausePanel is
 * set, a choice made in the pause panel is only stored and is applied to the hero when the panel
 * closes. Start must run before any handler, because it fetches the weapon controller that all of
 * them use.
 */
using UnityEngine;
using System;
public class ChooseWeaponController : MonoBehaviour
{
  public static ChooseWeaponController Instance;
  /// <summary>
  /// Cycling position to subtype number, and subtype number back to position; InitMaps fills both
  /// as inverse tables.
  /// </summary>
  int[] MapIndexToType = new int[WeaponStaticData.CountSubtypes];
  int[] MapTypeToIndex = new int[WeaponStaticData.CountSubtypes];
  /// <summary>
  /// When true, pause-panel picks go into newSubtypeWeapon and changedSubtypeWeapon, and
  /// ChooseWeaponWithGame applies them later; when false, a pick selects the weapon at once.
  /// </summary>
  public bool ChangeWeaponOnHeroAfterDeactivePausePanel;
  int countSubtypes = WeaponStaticData.CountSubtypes;
  public UIPanelChooseWeaponInPause UIPanelInPause;
  TypeChooseWeapon typeChooseWeapon = TypeChooseWeapon.None;
  IChooseWeapon weapon;
  int newSubtypeWeapon;
  bool isInit = false;
  bool changedSubtypeWeapon = false;
  /// <summary>
  /// Reused buffer that GetWeapons fills; only its first returned-count entries are read.
  /// </summary>
  GlobalWeapon[] someActiveGlobalWeapons=new GlobalWeapon[WeaponStaticData.CountSubtypes];

  public event Action ClickButtonChooseWeaponPanel;

  /// <summary>
  /// Long presses are ignored; 0 steps back, 1 steps forward, 2 opens the pause panel, and other
  /// indices do nothing.
  /// </summary>
  void Button_ChooseWeaponPanel(int index, bool isLong)
  {
    if (isLong)
    {
      return;
    }
    switch (index)
    {
      case 0:
        {
          PrevChooseWeapon();
          break;
        }
      case 1:
        {
          NextChooseWeapon();
          break;
        }
      case 2:
        {
          UIPanelInPause.Active(true);
          break;
        }
    }
  }
  /// <summary>
  /// Writes ten fixed slots, so it relies on CountSubtypes being at least ten; for example, subtype
  /// 8 sits first in the cycle and subtype 0 second.
  /// </summary>
  void InitMaps()
  {
    MapIndexToType[0] = 8;
    MapIndexToType[1] = 0;
    MapIndexToType[2] = 2;
    MapIndexToType[3] = 1;
    MapIndexToType[4] = 3;
    MapIndexToType[5] = 4;
    MapIndexToType[6] = 5;
    MapIndexToType[7] = 6;
    MapIndexToType[8] = 7;
    MapIndexToType[9] = 9;

    MapTypeToIndex[8] = 0;
    MapTypeToIndex[0] = 1;
    MapTypeToIndex[2] = 2;
    MapTypeToIndex[1] = 3;
    MapTypeToIndex[3] = 4;
    MapTypeToIndex[4] = 5;
    MapTypeToIndex[5] = 6;
    MapTypeToIndex[6] = 7;
    MapTypeToIndex[7] = 8;
    MapTypeToIndex[9] = 9;
  }
  /// <summary>
  /// Walks the cycle from the current subtype's position and selects the first owned subtype.
  /// Example: current subtype 0 is position 1, so next tries position 2 (subtype 2), then position
  /// 3 (subtype 1). Previous from position 0 wraps to count - 1 (subtype 9).
  /// </summary>
  void ChooseSlot(bool next)
  {
    int count = countSubtypes;
    if (count < 2)
    {
      return;
    }
    WeaponsSubTypes currSubType = weapon.CurrentSubTypeWeapon;
    int index =   MapTypeToIndex[(int)currSubType];
    WeaponsSubTypes subType;
    int counter = 0;
    // The loop runs at most count steps; the last step lands back on the current position, so with
    // no other owned weapon it reselects the current one.
    do
    {
      index = (!next) ? (index - 1) : ((index + 1) % count);
      if (!next && index < 0)
      {
        index = count - 1;
      }
      counter++;
      subType = (WeaponsSubTypes)MapIndexToType[index];
      if (weapon.HasWeapon(subType))
      {
        weapon.SelectWeapon(subType);
        break;
      }
    } while (counter < count);

  }
  public void NextChooseWeapon()
  {
    ChooseSlot(true);
  }
  public void PrevChooseWeapon()
  {
    ChooseSlot(false);
  }
  public void ChooseWeapon(bool isTurnOn)
  {
    if (isTurnOn)
    {
      ChooseSlotOnPausePanel();
    }
    else
    {
      ChooseWeaponWithGame();
    }
  }
  void ChangeSlot(int index, bool b)
  {
    ChooseWeapon(b);
  }
  /// <summary>
  /// Sends the pause panel one entry for every subtype; subtypes with no owned weapon get data
  /// carrying only SubType.
  /// </summary>
  void UpdateManyChooseUIWeapon()
  {
    int countActiveWeapon = weapon.GetWeapons(ref someActiveGlobalWeapons);

    // In deferred mode the pending pick is highlighted instead of the hero's actual weapon.
    int currentType = ChangeWeaponOnHeroAfterDeactivePausePanel ? newSubtypeWeapon : (int)weapon.CurrentSubTypeWeapon;

    ChooseWeaponData data;

    for (int type = 0; type < countSubtypes; type++)
    {
      data = new ChooseWeaponData();
      data.SubType = (WeaponsSubTypes)type;

      for (int i = 0; i < countActiveWeapon; i++)
      {
        GlobalWeapon gw=someActiveGlobalWeapons[i];
        
        if (gw.Info.Type != type) continue;
        
        data.Set(gw, currentType);
        break;
      }

      UIPanelInPause.UpdateUIOneWeapon(data);
    }
  }
  void UpdateSmallChooseUIWeapon(GlobalWeapon gw)
  {
    if (gw == null) return;

    UIPanelInPause.UpdateUIOneWeapon(GetChooseWeaponData(gw));
  }
  void UpdateUIWeapon(GlobalWeapon gw)
  {
    UIGamePanel.I.SetWeaponDescription(GetChooseWeaponData(gw));
  }
  /// <summary>
  /// Marks the hero's real current subtype, never the pending pause pick.
  /// </summary>
  ChooseWeaponData GetChooseWeaponData(GlobalWeapon gw)
  {
    ChooseWeaponData data = new ChooseWeaponData();
    data.SubType = (WeaponsSubTypes)gw.Info.Type;
    data.Set(gw, (int)weapon.CurrentSubTypeWeapon);
    return data;
  }
  /// <summary>
  /// Runs when the pause panel closes and at Start: it rebinds the game buttons, refreshes the
  /// description, then applies any stored pause choice once.
  /// </summary>
  void ChooseWeaponWithGame()
  {
    typeChooseWeapon = TypeChooseWeapon.Game;

    IconChangeWeaponOnScreenWithGame(true);
    WeaponChangedOnGame();
    if (ChangeWeaponOnHeroAfterDeactivePausePanel && changedSubtypeWeapon)
    {
      changedSubtypeWeapon = false;
      weapon.SelectWeapon((WeaponsSubTypes)newSubtypeWeapon);
    }
  }
  /// <summary>
  /// Only pause mode reacts, refreshing the single entry for the changed weapon.
  /// </summary>
  void CurrentWeaponChanged(GlobalWeapon gw)
  {
    TypeChooseWeapon type = typeChooseWeapon;
    switch (type)
    {
      case TypeChooseWeapon.Pause:
        {
          UpdateSmallChooseUIWeapon(gw);
          break;
        }
    }
  }
  void WeaponChangedOnGame()
  {
    GlobalWeapon CurrentGlobalWeapon = weapon.CurrentWeapon;
    if (CurrentGlobalWeapon == null)
    {
      return;
    }
    TypeChooseWeapon type = typeChooseWeapon;
    switch (type)
    {
      case TypeChooseWeapon.Game:
        {
          UpdateUIWeapon(CurrentGlobalWeapon);
          break;
        }
      default:
        break;
    }
  }
  void IconChangeWeaponOnScreenWithGame()
  {
    GlobalWeapon CurrentGlobalWeapon = weapon.CurrentWeapon;
    if (CurrentGlobalWeapon == null)
    {
      return;
    }
    TypeChooseWeapon type = typeChooseWeapon;
    switch (type)
    {
      case TypeChooseWeapon.Game:
        {
          UIGamePanel.I.SwitchWeapon(GetChooseWeaponData(CurrentGlobalWeapon));
          break;
        }
      default:
        break;
    }
  }
  /// <summary>
  /// Captures the current subtype as the starting pending choice, so a pause session with no pick
  /// reselects the same weapon.
  /// </summary>
  void ChooseSlotOnPausePanel()
  {
    typeChooseWeapon = TypeChooseWeapon.Pause;
    newSubtypeWeapon = (int)weapon.CurrentSubTypeWeapon;
    UpdateManyChooseUIWeapon();
  }
  /// <summary>
  /// Keeps one instance; a duplicate removes only this component.
  /// </summary>
  void Awake()
  {
    if (Instance != null)
    {
      Destroy(this);
      return;
    }
    Instance = this;
    InitMaps();
  }
  void Start()
  {
    weapon = PlayerController.I.ControlWeapon;
    ChooseWeaponWithGame();
    isInit = true;
    // Subscribes only after weapon is set, because OnSubscribeFunctions returns early while weapon
    // is null.
    OnSubscribeFunctions(true);
  }
  /// <summary>
  /// Records the previous subtype before changing, so its button can be unhighlighted when it
  /// differs from the new one.
  /// </summary>
  void OnChooseSubTypeWeapon(int index)
  {
    int prevSubtypeWeapon;
    if (ChangeWeaponOnHeroAfterDeactivePausePanel)
    {
      prevSubtypeWeapon = newSubtypeWeapon;
      newSubtypeWeapon = index;
      changedSubtypeWeapon = true;
    }
    else
    {
      prevSubtypeWeapon = (int)weapon.CurrentSubTypeWeapon;
      weapon.SelectWeapon((WeaponsSubTypes)index);
    }

    if (index != prevSubtypeWeapon)
    {
      UIPanelInPause.SetChoosedButton(prevSubtypeWeapon, false);
    }

    UIPanelInPause.SetChoosedButton(index, true);
  }
  /// <summary>
  /// Before Start has run, subscribing is left to Start.
  /// </summary>
  void OnEnable()
  {
    if (isInit)
    {
      OnSubscribeFunctions(true);
    }
  }
  void OnDisable()
  {
    OnSubscribeFunctions(false);
  }
  /// <summary>
  /// Every handler is removed before any is added, so repeated enable cycles never subscribe twice.
  /// </summary>
  void OnSubscribeFunctions(bool value)
  {
    if (UIPanelInPause == null || UIPanelInPause.gameObject == null || weapon == null)
    {
      return;
    }
    UIPanelInPause.OnActive -= ChangeSlot;
    UIPanelInPause.ChooseWeapon -= OnChooseSubTypeWeapon;
    weapon.ChangeWeaponData -= CurrentWeaponChanged;
    weapon.ChangeCurrentWeapon -= IconChangeWeaponOnScreenWithGame;
    weapon.ChangeCurrentWeaponData -= WeaponChangedOnGame;
    if (value)
    {
      weapon.ChangeWeaponData += CurrentWeaponChanged;
      UIPanelInPause.OnActive += ChangeSlot;
      UIPanelInPause.ChooseWeapon += OnChooseSubTypeWeapon;
      weapon.ChangeCurrentWeapon+= IconChangeWeaponOnScreenWithGame;
      weapon.ChangeCurrentWeaponData += WeaponChangedOnGame;

    }
  }
  /// <summary>
  /// Removes the button callback before adding it, so passing true repeatedly binds it only once,
  /// and false just unbinds it.
  /// </summary>
  public void IconChangeWeaponOnScreenWithGame(bool o)
  {
    UIGamePanel gamePanel = UIGamePanel.I;
    if (gamePanel == null)
    {
      return;
    }
    gamePanel.UIChooseWeapon.ButtonsChooseWeapon.Callback -= Button_ChooseWeaponPanel;
    if (o)
    {
      gamePanel.UIChooseWeapon.ButtonsChooseWeapon.Callback += Button_ChooseWeaponPanel;
    }
  }
  enum TypeChooseWeapon
  {
    None,
    Game,
    Pause
  }
}
