using System;
using OSM;
using UnityEngine;

/// <summary>
/// Rampage mission: damage dealt to anything not tagged Player adds to CurrentCount. In Time mode,
/// the timer reaching zero and the player's death lead to the same call.
/// </summary>
public class OSMMissionRampage : OSMMissionTemplate
{
  private Predicate<InfoAboutDeathUnit> m_DeathFilter;

  public OSMMissionRampage(OSMMissionInfo _info)
  {
    AAAAAAAAAAAAAAAAAAbg = _info;
  }

  private void OnGlobalDamage(object sender, DamageArgs args)
  {
    // A sender that is neither a Healther nor a CarLife is ignored, as is any receiver tagged
    // Player.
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
    AAAAAAAAAAAAAAAAAAbg.CurrentCount += damage;
    AAAAAAAAAAAAAAAAAAAAbz();
    // Reaching or passing the target counts. For example, with a target of 500 and a count of 480,
    // a hit of 30 gives 510 and triggers the call.
    if (AAAAAAAAAAAAAAAAAAbg.CurrentCount < AAAAAAAAAAAAAAAAAAbg.TargetCount)
      return;
    AAAAAAAAAAAAAAAcu();
  }

  protected override void AAAAAAAAAAAAAAAAAAAAca()
  {
    if (AAAAAAAAAAAAAAAAAAbg.TypeMissionMod == OSMTypeMissions.Time)
    {
      OSMTimeController.I.AAAAAAAAAAAAAAAAAAAce(AAAAAAAAAAAAAAAAAAbg.CurrentTimer, false);
      OSMTimeController.I.TimedEvent += new UnityEngine.Events.UnityAction<TimeSpan>(OnTimerTick);
    }
    Healther.GlobalTakenDamage += new EventHandler<DamageArgs>(OnGlobalDamage);
    CarLife.GlobalTakenDamage += new EventHandler<DamageArgs>(OnGlobalDamage);
    Player.Info.LifeControl.OnDeath += new Action<GameObject>(OnPlayerDeath);
    AAAAAAAAAAAAAAAAAAAAbz();
  }

  private void OnTimerTick(TimeSpan timeLeft)
  {
    AAAAAAAAAAAAAAAAAAbg.CurrentTimer = timeLeft;
    AAAAAAAAAAAAAAAAAAAAbz();
    // Zero or any negative remaining time triggers the call.
    if (AAAAAAAAAAAAAAAAAAbg.CurrentTimer.TotalSeconds > 0.0)
      return;
    AAAAAAAAAAAAAAAct();
  }

  protected override void AAAAAAAAAAAAAAAAAAAAAAx()
  {
    // This mirrors the subscriptions in setup. The timer is stopped and unhooked only in Time
    // mode, just as it was hooked.
    Healther.GlobalTakenDamage -= new EventHandler<DamageArgs>(OnGlobalDamage);
    CarLife.GlobalTakenDamage -= new EventHandler<DamageArgs>(OnGlobalDamage);
    Player.Info.LifeControl.OnDeath -= new Action<GameObject>(OnPlayerDeath);
    if (AAAAAAAAAAAAAAAAAAbg.TypeMissionMod != OSMTypeMissions.Time)
      return;
    OSMTimeController.I.AAAAAAAAAAAAAAAAAAAAAci();
    OSMTimeController.I.TimedEvent -= new UnityEngine.Events.UnityAction<TimeSpan>(OnTimerTick);
  }

  private void OnPlayerDeath(GameObject deadObject)
  {
    AAAAAAAAAAAAAAAct();
  }
}
