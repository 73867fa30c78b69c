using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A townsperson: opens every state, scenario and point of the NPC_HumanAI_Controller on the same
/// object, and when NPC_AI_Main hands out its settings applies them and starts the AI. Cops and
/// soldiers are townspeople with IsCop or IsArmy set and a weapon.
/// </summary>
public class NPC_HumanAI_Townspeople : MonoBehaviour
{
    public bool IsCop;
    public bool IsArmy;

    NPC_HumanAI_Controller ctrl;
    NPC_AI_Main main;

    void Awake()
    {
        ctrl = GetComponent<NPC_HumanAI_Controller>();
        main = GetComponent<NPC_AI_Main>();

        Open(ctrl.dict_States);
        Open(ctrl.dict_FreedomTasks);
        Open(ctrl.dict_FearTasks);
        Open(ctrl.dict_FightTasks);
        Open(ctrl.dict_SimpleTasks);
        Open(ctrl.dict_FearPoints);
        Open(ctrl.dict_AgroPoints);

        // NPC_AI_Main raises it in Start, after every Awake.
        main.NPC_AI_EventSetDefault += SetDefault;
    }

    static void Open<T>(Dictionary<T, bool> dict)
    {
        foreach (T item in Enum.GetValues(typeof(T)))
        {
            dict[item] = false;
        }
    }

    void SetDefault(NPC_AI_MLifeForm lifeForm, NPC_AI_MOccupation occupation, NPC_AI_MBehavior behavior)
    {
        ctrl.NPC_AISetDefaultSettings(behavior);
        ctrl.npc_SoundController.SetTargetGender(main.npc_AI_Gender, main.npc_AI_VoiceSelect);
        ctrl.StartCollerdIsCop();
    }

    /// <summary>
    /// Arms the NPC with 100 rounds of kind; it takes the weapon out when it fights.
    /// </summary>
    public void EquipWeapon(WeaponsKinds kind)
    {
        ctrl.haveWeapon = true;
        ctrl.npcWeapon = kind;
        ctrl.character.Inventory.Weapons.AddOrActivateWeapon(kind);
        ctrl.character.Inventory.Weapons.AddAmmo(kind, 100, false);
        ctrl.fightHandler.fightCtrl.NPC_AI_GetWeaponInstruments();
    }
}
