/*
 * Handles the walking player's damage, death and restart flow. Start subscribes to global death,
 * respawn and damage events and sets the restart callbacks through Init. A hit shows the damage
 * panel for 0.2 seconds. A death shows it for 3 seconds and then runs actionRespawn, which by
 * default opens the game-over dialog. If that dialog's ad succeeds, restartAction runs; otherwise
 * FailChanceRestart runs, and both paths fade a black screen, respawn the player at
 * PlayerRespawnPlace and fade back.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class WalkLifeController : MonoBehaviour
{
    private const float TimeRespawn = 0.2f;
    private const float TimeWaitBlackScreen = 0.5f;

    private Action actionRespawn;
    private Action restartAction;
    private Action FailChanceRestart;

    public static WalkLifeController I;
    public bool IClickedRestart;
    public GameObject VisualDamagePanel;
    public Transform PlayerRespawnPlace;

    private Coroutine coroutineWait;
    private Coroutine coroutineReset;

    private YieldInstruction hitWaitYield;

    public void Init(Action RestartAction, Action FailChanceRestart = null, Action ResetAction = null)
    {
        // Null arguments fall back to the built-in defaults, so none of the three callbacks stays
        // null after Init.
        actionRespawn = RestartAction == null ? FailChance1 : RestartAction;
        restartAction = ResetAction == null ? FailChance : ResetAction;
        this.FailChanceRestart = FailChanceRestart == null ? StartWorldWhenCloseVisualDamage : FailChanceRestart;

    }
    private void _BlackScreenShow(float colorChangedTime, System.Action action, bool waitCallback = true)
    {
        BlackScreen.Instance.Show(colorChangedTime, action, waitCallback);
    }

    private void StartWorldWhenCloseVisualDamage()
    {
        _BlackScreenShow(1f, RestartWaitResurrType2Plus, true);
    }

    private void RestartWaitResurrType2Plus()
    {
        RestartWorld();
        // This restart path charges 200 of the player's money after the respawn.
        PlayerController.I.ControlCurrency.Money -= 200;
        BlackScreen.Instance.Hide(1f);
    }

    public void FailChance()
    {
        _BlackScreenShow(1f, RestartFail, true);
    }

    void RestartFail()
    {
        RestartWorld();
        BlackScreen.Instance.Hide(1f);
    }

    public void RestartWorld()
    {
        // Ragdoll and damage state are cleared before the player is teleported to the respawn
        // point.
        _UnSetRagdoll();
        Player.Info.TF.position = PlayerRespawnPlace.position;
        Player.Info.TF.rotation = PlayerRespawnPlace.rotation;
    }

    void OnPlayerIsDeath()
    {
        ManagerUserMessages.Hide();
        // A new death restarts any death sequence that is already running.
        if(coroutineReset != null)
        {
            StopCoroutine(coroutineReset);
            coroutineReset = null;
        }
        coroutineReset = StartCoroutine(EvolutionReset());
    }

    public void ResetVisualDamage()
    {
        VisualDamagePanel.SetActive(false);
        TimeManager.ResetTimeWalkLife(1);
        if(coroutineReset != null)
        {
            StopCoroutine(coroutineReset);
        }
        // PlayerRespawn is never null because it starts as, and is reset to, an empty handler.
        PlayerRespawn.Invoke(this, null);
    }

    IEnumerator EvolutionReset()
    {
        if(coroutineWait != null)
        {
            // The hit flash is stopped so it cannot hide the panel during the death wait.
            StopCoroutine(coroutineWait);
            coroutineWait = null;
        }

        VisualDamagePanel.SetActive(true);

        // WaitForSeconds uses scaled time, so this 3-second wait depends on the current time
        // scale.
        yield return new WaitForSeconds(3);

        TimeManager.ResetTimeWalkLife(1);
        if (actionRespawn == null)
        {
            FailChance1();
        }
        else
        {
            actionRespawn();
        }
    }

    private void _Restart()
    {
        if(restartAction != null)
        {
            restartAction();
        }
    }

    private void _FailChance()
    {
        if (FailChanceRestart != null)
        {
            FailChanceRestart();
        }
    }

    public static event EventHandler<EventArgs> PlayerRespawn = (a, b) => { };

    public void _UnSetRagdoll()
    {
        TimeManager.ResetTimeWalkLife(1);
        VisualDamagePanel.SetActive(false);
        Player.Info.Character.Disable(true);
    }

    private void RestartResurrPrem(bool show_vid)
    {
        // The ad callback reports success as true, which leads to the reset path; failure leads to
        // the paid restart path.
        if(show_vid == true)
        {
            _Restart();
        }
        else
        {
            _FailChance();
        }
    }

    private void StartWaitPremResurr()
    {
        AdGenerator.ShowAnyAd(true, first_method: 1, callBack: RestartResurrPrem);
    }

    private void FailChance1()
    {
        if (IClickedRestart == false)
        {
            // The dialog's two callbacks lead to the ad offer or straight to the paid restart.
            UserMessages.ControllerUserDialogMessage.I.ShowGameOverMessage(StartWaitPremResurr, _FailChance);
            I.IClickedRestart = false;
        }
        else
            _FailChance();
    }

    public void PrepairingVisualDamage(int hitPoint)
    {
        // Only one flash runs at a time, and hits that arrive while it is showing are ignored.
        if (coroutineWait == null)
        {
            coroutineWait = StartCoroutine(PrepairingVisualDamageEnum());
        }
        return;
    }

    IEnumerator PrepairingVisualDamageEnum()
    {
        VisualDamagePanel.SetActive(true);

        // Waits the cached 0.2-second TimeRespawn instruction built in Awake.
        yield return hitWaitYield;

        VisualDamagePanel.SetActive(false);

        coroutineWait = null;
    }

    private void OnDestroy()
    {
        // Resetting the static event drops all of its subscribers, so they do not outlive this
        // object.
        PlayerRespawn = (a, b) => { };

        GlobalEventInGame.PlayerIsDeath -= OnPlayerIsDeath;
        GlobalEventInGame.PlayerRespawn -= ResetVisualDamage;
        if (PlayerController.I != null)
        {
            PlayerController.I.ControlHealth.OnTakeDamage -= PrepairingVisualDamage;
        }
    }

    private void Awake()
    {
        I = this;
        hitWaitYield = new WaitForSeconds(TimeRespawn);
    }

    private void Start()
    {
        GlobalEventInGame.PlayerIsDeath += OnPlayerIsDeath;
        GlobalEventInGame.PlayerRespawn += ResetVisualDamage;

        // PlayerController.I must already exist when Start runs.
        PlayerController.I.ControlHealth.OnTakeDamage += PrepairingVisualDamage;

        Init(FailChance1);
    }
}
