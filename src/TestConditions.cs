/*
 * Test component that turns condition checks from ConditionsController into type 0 Caller objects.
 * Assigning CondType fetches the matching integer predicate and registers for it: MONEY waits for
 * money changes, while GUN_AVAILABLE checks once straight away. The Debug methods each fetch a
 * fixed predicate, test it with the inspector values and pass a Caller named after the result to
 * ConditionsController.Action.
 */
using System;
using UnityEngine;

public class TestConditions : MonoBehaviour
{
    [Header("Test parameters:")]
    public int GunAvailableTest = 0;
    public int MissionsNumberTest = 0;

    private Predicate<int> CheckCondition;
    private ConditionType currCondType;

    public ConditionType CondType
    {
        get
        {
            return currCondType;
        }
        set
        {
            currCondType = value;
            // Every assignment, including SetTestValue reassigning the current value, runs
            // Register again.
            CheckCondition = ConditionsController.Instance.GetPredicateInt(value);
            Register();
        }
    }

    void Start()
    {

    }

    private void SetTestValue()
    {
        CondType = currCondType;
    }

    //  Регистрация анонимных методов в соответствии с выбранным условием
    private void Register()
    {
        switch (currCondType)
        {
            case ConditionType.MONEY:
                PlayerController.I.ControlCurrency.ChangeMoney += AnonimNeedMoney;
                break;
            case ConditionType.GUN_AVAILABLE:
                // Checked once with 0 at registration; no later check happens for this type.
                if (CheckCondition(0))
                {
                    Caller tempGunAvailable = new Caller("Y", 0);
                    ConditionsController.Instance.Action(tempGunAvailable);
                }
                break;
        }
    }

    private void AnonimNeedMoney(int v)
    {
        // The money value passed in is not used. The predicate is tested with 1000, and after the
        // first success the handler unsubscribes, so it passes a Caller only once.
        if (CheckCondition(1000))
        {
            PlayerController.I.ControlCurrency.ChangeMoney -= AnonimNeedMoney;
            Caller tempNeedMoney = new Caller("X", 0);
            ConditionsController.Instance.Action(tempNeedMoney);
        }
    }

#region Several functions for test complitation
    private void CallerForTest(string NPCName)
    {
        Caller temp = new Caller(NPCName, 0);
        ConditionsController.Instance.Action(temp);
    }

    void DebugGunAvailable()
    {
        // Overwrites CheckCondition, so any later AnonimNeedMoney call uses this predicate instead
        // of the one for CondType.
        CheckCondition = ConditionsController.Instance.GetPredicateInt(ConditionType.GUN_AVAILABLE);
        if (CheckCondition(GunAvailableTest))
        {
            // Example: if GunAvailableTest is 3 and the check passes, the caller is named "Gun N3
            // -> OK!".
            CallerForTest("Gun N" + GunAvailableTest + " -> OK!");
        }
    }
    void DebugGunBought()
    {
        CheckCondition = ConditionsController.Instance.GetPredicateInt(ConditionType.HAS_GUN_AND_AMMO);
        if (CheckCondition(GunAvailableTest))
        {
            CallerForTest("Gun & ammo N" + GunAvailableTest + " -> OK!");
        }
    }
    void DebugMissionsNumber()
    {
        CheckCondition = ConditionsController.Instance.GetPredicateInt(ConditionType.CURRENT_NUMBER_MISSION_COMPLETE);
        if (CheckCondition(MissionsNumberTest))
        {
            CallerForTest("Missions N" + MissionsNumberTest + " -> OK!");
        }
    }
    void DebugMissions()
    {
        CheckCondition = ConditionsController.Instance.GetPredicateInt(ConditionType.CURRENT_NUMBER_MISSION_COMPLETE);
        if (CheckCondition(MissionsNumberTest))
        {
            CallerForTest("Missions N" + MissionsNumberTest + " -> OK!");
        }
    }
    #endregion
}
