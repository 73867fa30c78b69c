/*
 * Keeps a registry of building handlers keyed by ObjectType, through which a building is opened
 * either directly or after the user accepts a dialog. Handlers register with AddBuilding;
 * ActiveByID and ShowUserMessage look them up and do nothing for an unregistered type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UserMessages;

public class ControllerEnterToBuilding : MonoBehaviour {
  public static ControllerEnterToBuilding I;

  Dictionary<int, IBuildingInteractive> dictBuilding;
  UserDialogMessageParams userMessageParams;

  private void Awake() {
    I = this;
    dictBuilding = new Dictionary<int, IBuildingInteractive>(5);
  }

  private void Start() {
    // ShowUserMessage reads this object, so it must only be called after Start has run.
    userMessageParams = new UserDialogMessageParams {
      UIParams = new UserMessageUIParams {
        accept = StaticData.RUL ? "Да" : "Yes",
        cancel = StaticData.RUL ? "Нет" : "No",
        isAccept = true
      }
    };
  }

  public void ActiveByID(ObjectType buildingType, int ID, Action callback = null) {
    IBuildingInteractive building;
    if (dictBuilding.TryGetValue((int)buildingType, out building)) {
      if (callback != null) { callback(); }
      // The optional callback runs first, then the building's own ActiveByID.
      building.ActiveByID(ID);
    }
  }

  /// <summary>
  /// Отображает сообщение пользователю, при согласии входит в открытой панелью.
  /// Если пользователь отменит, панель не откроется.
  /// </summary>
  public void ShowUserMessage(ObjectType buildingType, int ID, Action callback = null) {
    IBuildingInteractive act;
    Action tmpCallback = callback;
    int tmpID = ID;
    if (dictBuilding.TryGetValue((int)buildingType, out act)) {
      // One params object is reused: each call overwrites its text, icon and OnAccept, so only the
      // latest dialog's handler stays attached.
      userMessageParams.UIParams.main = act.WelcomeMessage;
      userMessageParams.UIParams.mainSprite = act.Icon;
      userMessageParams.OnAccept = () => {
        if (tmpCallback != null) { tmpCallback(); }
        act.ActiveByID(tmpID);
      };
      ManagerUserMessages.ShowUserMessage(userMessageParams);
    }
  }

  public void AddBuilding(ObjectType buildingType, IBuildingInteractive building) {
    int id = (int)buildingType;
    // A second registration for the same type is ignored; the first handler stays.
    if (!dictBuilding.ContainsKey(id)) {
      dictBuilding.Add(id, building);
    }
  }
}
