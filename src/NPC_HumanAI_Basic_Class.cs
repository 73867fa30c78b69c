/*
 * Holds shared data for human NPC AI: a weapon record type and a base component. The base keeps a
 * list of weapon records, enum-keyed on/off flag tables for states and tasks, and a link to the
 * NPC_AI_Main on the same object. Its settings method re-rolls the main component's behaviour and
 * voice when the main's start flags ask for it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_EquipmentWeapon {
    public WeaponsKinds name;
    public AI_EquipmentType type;
    public float attackSpeed; // all in sec
    public float weapDMG;

    /// <summary>
    /// Damage arrives as an int and is stored as a float.
    /// </summary>
    public AI_EquipmentWeapon(WeaponsKinds newName, AI_EquipmentType newType, float newAtkSpeed, int newWeapDMG) {
        name = newName;
        type = newType;
        attackSpeed = newAtkSpeed;
        weapDMG = newWeapDMG;
    }
}

public class NPC_HumanAI_Base : MonoBehaviour {
    [HideInInspector]
    public NPC_AI_Main npc_main;
    /// <summary>
    /// Filled by NPC_RangeWeaponTable; duplicates are kept.
    /// </summary>
    public List<AI_EquipmentWeapon> weapon = new List<AI_EquipmentWeapon>();
    // Character State
    public Dictionary<AI_NPC_States, bool> dict_States = new Dictionary<AI_NPC_States, bool>();

    // Tasks State
    public Dictionary<AI_NPC_FreedomScenario, bool> dict_FreedomTasks = new Dictionary<AI_NPC_FreedomScenario, bool>();

    public Dictionary<AI_NPC_FearScenario, bool> dict_FearTasks = new Dictionary<AI_NPC_FearScenario, bool>();
    public Dictionary<AI_NPC_FightScenario, bool> dict_FightTasks = new Dictionary<AI_NPC_FightScenario, bool>();
    public Dictionary<AI_NPC_SimpleTasks, bool> dict_SimpleTasks = new Dictionary<AI_NPC_SimpleTasks, bool>();
    public Dictionary<AI_NPC_FearPoints, bool> dict_FearPoints = new Dictionary<AI_NPC_FearPoints, bool>();
    public Dictionary<AI_NPC_AgroPoints, bool> dict_AgroPoints = new Dictionary<AI_NPC_AgroPoints, bool>();

    // Awake & Start Base
    #region Awake/Start Region
    protected virtual void Awake() {
        // Overrides must call base.Awake so npc_main is set before the settings methods read it.
        npc_main = GetComponent<NPC_AI_Main>();
    }

    protected virtual void Start() {

    }
    #endregion

    private void NPC_AI_Random_Behavior() {
        // The int overload excludes the maximum, giving 0 to 98: 0–15 gives Aggresive (16 of 99),
        // 16–50 Neutral (35), 51–98 Cowardly (48); for example 50 gives Neutral.
        int _randomBehavior = Random.Range(0, 99);

        if (_randomBehavior <= 15) {
            npc_main.npc_AI_Behavior = NPC_AI_MBehavior.Aggresive;
        }
        if (_randomBehavior > 15 && _randomBehavior <= 50) {
            npc_main.npc_AI_Behavior = NPC_AI_MBehavior.Neutral;
        }
        if (_randomBehavior > 50) {
            npc_main.npc_AI_Behavior = NPC_AI_MBehavior.Cowardly;
        }
    }

    private void NPC_AI_Random_Voice() {
        // Returns 0, 1 or 2, mapped to Voice1, Voice2 or Voice3 with equal odds.
        int voiceCounter = Random.Range(0, 3);
        if (voiceCounter == 0) {
            npc_main.npc_AI_VoiceSelect = NPC_AI_MVoiceSelector.Voice1;
        }
        if (voiceCounter == 1) {
            npc_main.npc_AI_VoiceSelect = NPC_AI_MVoiceSelector.Voice2;
        }
        if (voiceCounter == 2) {
            npc_main.npc_AI_VoiceSelect = NPC_AI_MVoiceSelector.Voice3;
        }
    }

    // For Inherited AI
    #region NPC_Settings + Equipment

    public void NPC_AISetDefaultSettings(NPC_AI_MBehavior behav) {

        // Both flags are read from npc_main, and the rolled values are written back there.
        if (npc_main.npc_AI_RandomBehaviorOnStart) {
            NPC_AI_Random_Behavior();
        }

        if (npc_main.npc_AI_RandomVoiceOnStart) {
            NPC_AI_Random_Voice();
        }

    }
    public void NPC_RangeWeaponTable(WeaponsKinds Name, AI_EquipmentType Type, float AtktSpeed, int _weapondmg) {
        // Each call appends a new record.
        weapon.Add(new AI_EquipmentWeapon(Name, Type, AtktSpeed, _weapondmg));
    }
    #endregion

}
