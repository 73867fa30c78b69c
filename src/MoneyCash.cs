/*
 * Pickup that, when taken while the player exists, adds its positive Count to the player's money
 * and spawns a floating label showing the amount with the money sprite, then burns itself.
 */
using UnityEngine;


public class MoneyCash : DropObject
{
    protected override bool ConditionsTakeDropObject(GameObject sender)
    {
        return ConditionsPredicates.AAAAAAAAAAAAAAxj(sender);
    }

    protected override void EnterToTrigger(GameObject sender)
    {
        if (Count > 0 && PlayerController.Can)
        {
            PlayerController.I.ControlCurrency.Money += Count;

            // The label is placed at the drop's screen position as seen by the free-look camera.
            UITakenFlyView taken = Object.Instantiate(PrefabsData.Get("TakenFlyView"), FreeLookCam.I.cam.WorldToScreenPoint(transform.position), Quaternion.identity).GetComponent<UITakenFlyView>();

            if (taken != null)
            {
                taken.SetValue(Count.ToString(), Count >= 0);
                taken.SetSprite(SpriteData.I.Money);
            }
        }

        InstantBurn();
    }

    protected override void ExitFromTrigger()
    {

    }
}
