/*
 * A rampage mission that counts damage taken by any Healther or CarLife not tagged "Player" and
 * completes once the total reaches Info.TargetCount. m_Start hooks both global damage events and
 * the player's death. For timed missions it also starts OSMTimeController.I's timer and listens to
 * its ticks. Cancel removes the same handlers and stops that timer. The player dying, or a timed
 * run reaching zero seconds, fails the mission.
 */
using System;
using OSM;
using UnityEngine;

public class OSMMissionRampage : OSMMissionTemplate
{
  private Predicate<InfoAboutDeathUnit> m_DeathFilter;

  public OSMMissionRampage(OSMMissionInfo _info)
  {
    Info = _info;
  }

  /// <summary>
  /// Senders that are neither Healther nor CarLife are ignored, as is damage to an object tagged
  /// Player.
  /// </summary>
  private void OnGlobalDamage(object sender, DamageArgs args)
  {
    Healther healther = sender as Healther;
    if ((UnityEngine.Object) healther == (UnityEngine.Object) null)
    {
      CarLife carLife = sender as CarLife;
      if ((UnityEngine.Object) carLife == (UnityEngine.Object) null || ((Component) carLife).tag == "Player")
        return;
    }
    else if (((Component) healther).tag == "Player")
      return;
    AddDamage(args.ReceiverDmg);
  }

  private void AddDamage(int damage)
  {
    // Damage accumulates. With TargetCount 500, hits of 200, 200 and 150 bring CurrentCount to
    // 550, and the mission completes on the third hit.
    Info.CurrentCount += damage;
    InvokeChange();
    if (Info.CurrentCount < Info.TargetCount)
      return;
    m_Complete();
  }

  protected override void m_Start()
  {
    if (Info.TypeMissionMod == OSMTypeMissionMod.Timed)
    {
      OSMTimeController.I.StartTimer(Info.CurrentTimer, false);
      OSMTimeController.I.TimedEvent += new UnityEngine.Events.UnityAction<TimeSpan>(OnTimerTick);
    }
    Healther.GlobalTakenDamage += new EventHandler<DamageArgs>(OnGlobalDamage);
    CarLife.GlobalTakenDamage += new EventHandler<DamageArgs>(OnGlobalDamage);
    Player.Info.LifeControl.OnDeath += new Action<GameObject>(OnPlayerDeath);
    InvokeChange();
  }

  private void OnTimerTick(TimeSpan timeLeft)
  {
    Info.CurrentTimer = timeLeft;
    InvokeChange();
    // Ticks keep updating CurrentTimer; the first tick at or below zero seconds fails the mission.
    if (Info.CurrentTimer.TotalSeconds > 0.0)
      return;
    m_Fail();
  }

  protected override void Cancel()
  {
    Healther.GlobalTakenDamage -= new EventHandler<DamageArgs>(OnGlobalDamage);
    CarLife.GlobalTakenDamage -= new EventHandler<DamageArgs>(OnGlobalDamage);
    Player.Info.LifeControl.OnDeath -= new Action<GameObject>(OnPlayerDeath);
    if (Info.TypeMissionMod != OSMTypeMissionMod.Timed)
      return;
    OSMTimeController.I.StopTimer();
    OSMTimeController.I.TimedEvent -= new UnityEngine.Events.UnityAction<TimeSpan>(OnTimerTick);
  }

  private void OnPlayerDeath(GameObject deadObject)
  {
    m_Fail();
  }
}
