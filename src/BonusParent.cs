/*
 * Plain data holders linking gift type, bonus type and availability to a BonusPanel.
 */
using System;
using UnityEngine;

[Serializable]
public class BonusInfo
{
    public GiftType TypeGift;
    public BonusType TypeBonus;

    public int Available;

    public BonusPanel Panel;
}

public class BonusModule
{
    public BonusInfo Info;

    public BonusPanel Panel;
}
