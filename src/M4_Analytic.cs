/*
 * Reports the player's progress through mission 4 by sending one fixed Russian text through
 * Message for each tracked game event. The constructor sets the inherited tagM to the shop-mission
 * label. Active attaches the handlers to the mission controller, the electronics and pursuit
 * mission events, and player death. MissionStart and Complete filter the shared controller events
 * by id.
 */
using UnityEngine;
using PrilaVan;

public class M4_Analytic : AbstractMissionAnalytic
{
    public M4_Analytic()
    {
        tagM = "<Mission Shop> ";
    }

    public override void Active(bool state)
    {
        ActiveCallerAnalytic(state);
        ActiveTeleportWindowAnalytic(state);

        // Every handler is removed first. Removing a handler that is not attached does nothing in
        // C#, so calling Active(true) twice still leaves exactly one subscription each, and
        // Active(false) leaves none.
        MiniKostilMissionController.I.StartMission -= MissionStart;
        MiniKostilMissionController.I.CompleteMission -= Complete;
        PrilaVan.ElectroMission.BuyWeapon -= BuyWeapon;
        PrilaVan.ElectroMission.PlayerToWeaponShop -= PlayerToWeaponShop;
        PrilaVan.ElectroMission.PlayerToElectronic -= PlayerToElectronic;
        PrilaVan.ElectroMission.NeedDestroyElectronic -= NeedDestroyElectronic;
        PrilaVan.PersuitMission.PlayerToCar -= PlayerToCar;
        PrilaVan.PersuitMission.PlayerRunAwayForCops -= PlayerRunAwayForCops;

        Player.Info.LifeControl.OnDeath -= DeathPlayer;

        if (state)
        {
            MiniKostilMissionController.I.StartMission += MissionStart;
            MiniKostilMissionController.I.CompleteMission += Complete;
            PrilaVan.ElectroMission.BuyWeapon += BuyWeapon;
            PrilaVan.ElectroMission.PlayerToWeaponShop += PlayerToWeaponShop;
            PrilaVan.ElectroMission.PlayerToElectronic += PlayerToElectronic;
            PrilaVan.ElectroMission.NeedDestroyElectronic += NeedDestroyElectronic;
            PrilaVan.PersuitMission.PlayerToCar += PlayerToCar;
            PrilaVan.PersuitMission.PlayerRunAwayForCops += PlayerRunAwayForCops;

            Player.Info.LifeControl.OnDeath += DeathPlayer;
        }
    }

    void Answer()
    {
        Message("Игрок принял звонок");
    }

    void Reject()
    {
        Message("Игрок скипнул звонок");
    }

    void MissionStart(int id)
    {
        // The controller raises StartMission for every mission. Any id other than 4 returns
        // without logging.
        if (id != 4)
        {
            return;
        }

        Message("Миссия с магазином началась");
        // Switches the caller analytics off once the mission starts. The teleport window analytics
        // keep the state Active gave them.
        ActiveCallerAnalytic(false);
    }

    void Complete(int id)
    {
        if (id != 4)
        {
            return;
        }

        Message("Миссия завершена");
    }

    void PlayerToWeaponShop()
    {
        Message("Игрок доехал до магазина с оружием");
    }

    void BuyWeapon()
    {
        Message("Игрок купил дробовик");
    }

    void PlayerToElectronic()
    {
        Message("Игрок доехал до магазина электроники");
    }

    void NeedDestroyElectronic()
    {
        Message("Уничтожено нужное количество техники");
    }

    void CutsceneBegin()
    {
        Message("Кат сцена");
    }

    void PlayerToCar()
    {
        Message("Игрок сел в машину");
    }

    void LeaveWithoutCar()
    {
        Message("Игрок покинул территорию магазина не садясь в машину");
    }

    /// <summary>
    /// The GameObject parameter only matches the OnDeath signature and is not read.
    /// </summary>
    void DeathPlayer(GameObject go)
    {
        Message("Игрок погиб");
    }

    void PlayerRunAwayForCops()
    {
        Message("Игрок оторвался от копов");
    }
}
