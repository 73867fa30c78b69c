using System;
using UnityEngine;

/// <summary>
/// The conditions callers wait on, as tests of a number (money, a mission id, a weapon subtype, a
/// count of missions), and the hand-over of a caller whose condition is met to the phone.
/// </summary>
public class ConditionsController : MonoBehaviour
{
    public static ConditionsController Instance;

    private void Awake()
    {
        Instance = this;
    }

    public Predicate<int> GetPredicateInt(ConditionType type)
    {
        switch (type)
        {
            case ConditionType.MONEY:
                return money => PlayerController.I.ControlCurrency.Money >= money;
            case ConditionType.MISSION_COMPLETE:
                return id => PlayerPrefs.HasKey("COMPLETE_MISSION" + id);
            case ConditionType.GUN_AVAILABLE:
                return subtype => Tutorial.CharacterHelper.IsPlayerHasConcreteWeapon((WeaponsSubTypes)subtype);
            case ConditionType.HAS_GUN_AND_AMMO:
                return subtype => Tutorial.CharacterHelper.IsPlayerHasMinAmountAmmo((WeaponsSubTypes)subtype, 1);
            case ConditionType.CURRENT_NUMBER_MISSION_COMPLETE:
                return count => CompletedMissions() == count;
            case ConditionType.ALL_MISSIONS_COMPLETE:
                return any => MiniKostilMissionController.I.IsFullMissionsComplete;
            case ConditionType.ZERO_MISSIONS_COMPLETE:
                return any => CompletedMissions() == 0;
            default:
                // No test is known for this condition, so it is never met.
                return any => false;
        }
    }

    /// <summary>
    /// The caller rings through the phone as soon as it can.
    /// </summary>
    public void Action(Caller caller)
    {
        MobilePhoneControl.I.AddCaller(caller);
    }

    /// <summary>
    /// Story missions are done in order, so the count is the first id without its key, less one.
    /// </summary>
    private static int CompletedMissions()
    {
        int count = 0;
        while (PlayerPrefs.HasKey("COMPLETE_MISSION" + (count + 1)))
        {
            count++;
        }
        return count;
    }
}
