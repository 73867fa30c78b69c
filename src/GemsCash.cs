/*
 * Pickup that, once taken, adds its positive Count to the player's gems and then calls InstantBurn
 * whether or not anything was added.
 */
using UnityEngine;


public class GemsCash : DropObject
{
    protected override bool ConditionsTakeDropObject(GameObject sender)
    {
        return ConditionsPredicates.AAAAAAAAAAAAAAxj(sender);
    }

    protected override void EnterToTrigger(GameObject sender)
    {
        if (Count > 0)
        {
            PlayerController.I.ControlCurrency.Gems += Count;
        }

        InstantBurn();
    }

    protected override void ExitFromTrigger()
    {

    }
}
