/*
 * Exposes static death, respawn and mission events that start as empty delegates, so they can be
 * invoked without null checks; ResetGlobalEvents restores those empty defaults and drops every
 * subscriber.
 */
using System;

public static class GlobalEventInGame {

	public static System.Action  PlayerIsDeath = () => { };
	public static System.Action  PlayerRespawn = () => { };
	public static System.Action  MissionFail = () => { };
	public static System.Action  MissionComplete = () => { };

    public static void ResetGlobalEvents()
    {
        PlayerIsDeath = () => { };
        PlayerRespawn = () => { };
        MissionFail = () => { };
        MissionComplete = () => { };
    }
}
