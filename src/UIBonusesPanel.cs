/*
 * Maps the controller's bonus containers onto fixed arrays of BonusPanel slots, quick slots for
 * InMoment bonuses and time slots for ByTime ones, assigned in dictionary enumeration order.
 * SetAllBonuses fills the slots and subscribes each slot to its container's timer events.
 * CheckBonuses later walks the same order to refresh ad availability, and unused slots are hidden.
 * The plus and cancel handlers open and close the panel, and blocking by gift type applies to
 * quick slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBonusesPanel : IPanelElementUI {
    [SerializeField]
    [Header("Containers")]
    private BonusPanel[] QuickBonusesContainers;
    [SerializeField]
    private BonusPanel[] TimeBonusesContainers;
    
    [Header("Panel and button")]
    [SerializeField]
    private GameObject BonusesMainPanel;
    [SerializeField]
    private Sprite m_ButtonOn;
    [SerializeField]
    private Sprite m_ButtonOff;

    [Header("Images for bonus containers")]
    [SerializeField]
    private BonusImages[] BonusImagesDictionary;

    public void BlockBonusPanelByGiftType(GiftType gift, bool state) {

        // Only quick slots are searched; every slot with the matching TypeGift is changed.
        for (int i = 0; i < QuickBonusesContainers.Length; i++)
        {
            if (QuickBonusesContainers[i].TypeGift == gift)
            {
                QuickBonusesContainers[i].SetBlocked(state);
            }
        }
    }

    public void OnClickPlusButton(int id, bool state)
    {
        if (state) return;

        Active(true);
    }

    public void OnClickCancelButton()
    {
        Active(false);
    }

    public void CheckBonuses(Dictionary<int, BonusContainer> bonuses)
    {
        // Null or empty input changes nothing.
        if (bonuses == null || bonuses.Count == 0) return;

        int quickBonusesContainersLength = QuickBonusesContainers.Length;
        int timeBonusesContainersLenght = TimeBonusesContainers.Length;

        int countQ = 0;
        int countT = 0;

        foreach (BonusContainer container in bonuses.Values)
        {
            switch (container.bonusType)
            {
                case BonusType.InMoment:
                    {
                        // Containers beyond the slot count are skipped.
                        if (countQ < quickBonusesContainersLength)
                        {
                            if (!container.IsActive())
                            {
                                QuickBonusesContainers[countQ].CheckAdsAvailable();
                            }
                            // The index advances even for active containers, so slot numbers stay
                            // aligned with the ones SetAllBonuses assigned.
                            countQ++;
                        }

                        break;
                    }
                case BonusType.ByTime:
                    {
                        if (countT < timeBonusesContainersLenght)
                        {
                            if (!container.IsActive())
                            {
                                TimeBonusesContainers[countT].CheckAdsAvailable();
                            }
                            countT++;
                        }

                        break;
                    }
            }
        }
    }

    public void SetAllBonuses(Dictionary<int, BonusContainer> bonuses)
    {
        int quickBonusesContainersLength = QuickBonusesContainers.Length;
        int timeBonusesContainersLenght = TimeBonusesContainers.Length;

        int countQ = 0;
        int countT = 0;

        if (bonuses.Count > 0)
        {
            foreach (BonusContainer container in bonuses.Values)
            {
                switch (container.bonusType)
                {
                    //Quick bonus
                    case BonusType.InMoment:
                        {
                            if (countQ < quickBonusesContainersLength)
                            {
                                QuickBonusesContainers[countQ].Active(true);

                                // The container's InvokeBonus becomes the slot's claim callback,
                                // run once the required ads are watched.
                                QuickBonusesContainers[countQ].Setup(container.Type, container.Name, container.Numbers, container.WatchCount,
                                    m_ButtonOn, m_ButtonOff, container.mainTime, container.InvokeBonus);

                                // From here the container's timer drives the slot's slider and
                                // text, and restores the slot when time is out.
                                container.GetBothTimeEvent += QuickBonusesContainers[countQ].UpdateTime;
                                container.TimeIsOutEvent += QuickBonusesContainers[countQ].OnTimeIsOut;

                                countQ++;
                            }

                            break;
                        }
                    case BonusType.ByTime:
                        {
                            if (countT < timeBonusesContainersLenght)
                            {
                                TimeBonusesContainers[countT].Active(true);

                                // Time slots get 0, so their number text stays blank.
                                TimeBonusesContainers[countT].Setup(container.Type, container.Name, 0, container.WatchCount,
                                    m_ButtonOn, m_ButtonOff, container.mainTime, container.InvokeBonus);

                                container.GetBothTimeEvent += TimeBonusesContainers[countT].UpdateTime;
                                container.TimeIsOutEvent += TimeBonusesContainers[countT].OnTimeIsOut;

                                countT++;
                            }

                            break;
                        }
                }
            }
        }
        // Leftover slots are hidden; with the controller's six InMoment bonuses and, say, eight
        // quick slots, slots 6 and 7 are hidden, and so is every time slot.
        if (countQ < quickBonusesContainersLength) {
  
            for (int i = countQ; i < quickBonusesContainersLength; i++)
            {
                QuickBonusesContainers[i].Active(false);
            }
        }
        if (countT < timeBonusesContainersLenght) {

            for (int i = countT; i < timeBonusesContainersLenght; i++)
            {
                TimeBonusesContainers[i].Active(false);
            }
        }
    }

    /// <summary>
    /// Returns the first matching sprite, or null when no entry has the type.
    /// </summary>
    private Sprite GetBonusImageByType(GiftType gt)
    {
        for (int i = 0; i < BonusImagesDictionary.Length; i++)
        {
            if (BonusImagesDictionary[i].Type == gt)
            {
                return BonusImagesDictionary[i].GiftSprite;
            }
        }

        return null;
    }
}
