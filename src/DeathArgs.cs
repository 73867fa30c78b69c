/*
 * Event data for a death, carrying the damage details as a DamageArgs.
 */
using System;

public class DeathArgs : EventArgs
{
    public DamageArgs DeathInfo;
}
