/*
 * Static helpers for missions: one pushes a single flag to two optional singletons, the other
 * shows or hides the mission tooltip.
 */
using UnityEngine;

namespace PrilaVan
{
    public class HelperForMission
    {
        public static void AbleGetTank(bool goReady)
        {
            // Each singleton is skipped when absent, so the call still works in scenes without it.
            if (BonusesController.Instance)
            {
                BonusesController.Instance.BlockBonusPanelByGiftType(GiftType.TANK, goReady);
            }

            if (MiniKostilMissionController.I)
            {
                MiniKostilMissionController.I.BlockShowOfferGetTank = goReady;
            }
        }

        public static void TooltipShow(bool setUpTooltip = false, string tooltip = null)
        {
            if (setUpTooltip)
            {
                MissionTooltip.Show(tooltip);
            }
            else
            {
                // The tooltip text is ignored when hiding.
                MissionTooltip.Hide();
            }
        }
    }
}
