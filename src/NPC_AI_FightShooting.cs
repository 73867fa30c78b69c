/*
 * Drives an NPC's ranged combat. Once a fight controller is handed in, a per-frame coroutine sorts
 * the distance reported by the controller's handler into bands. Only when the band changes does it
 * pick a behaviour: chasing, standing and firing, or giving up. Firing runs in a second coroutine
 * that waits out the ranged attack interval and raycasts along the aim transform. If the line is
 * clear it orders an attack on the target; if something else blocks it, the NPC runs toward the
 * target instead. All coroutines run on the handler's controller component, and NPC_AI_StopMode
 * undoes the setup and switches the character back to fists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPC_AI_FightShooting : I_AI_FightMode {
    /// <summary>
    /// DefineRange never picks Null, so storing Null as the previous band forces the next check to
    /// act.
    /// </summary>
    private enum AI_NPC_RangeRanges { Null, StartHitMelee, StartShootAndWalkBack, PriorityShootRange, FollowRange, LostTarget }

    private NPC_AI_FightController npc_fight;
    private Coroutine shootRoutine;
    private Coroutine priorityShootRoutine;
    private Coroutine attackRoutine;
    /// <summary>
    /// The band chosen on the latest check; npc_rangeRangePrevious below is the band last acted
    /// upon.
    /// </summary>
    private AI_NPC_RangeRanges npc_rangeRange;
    private AI_NPC_RangeRanges npc_rangeRangePrevious;
    /// <summary>
    /// Each limit is an inclusive upper bound on handler.targetDist: for example 200 is above 150
    /// and at most 625, so it falls in PriorityShootRange.
    /// </summary>
    private const float range_StartHit = 1f;
    private const float range_StartShootAndWalkBack = 150f;
    private const float range_PriorityShoot = 625f;
    private const float range_Follow = 22500f;
    /// <summary>
    /// Result of the latest aim raycast, read by TestHit.
    /// </summary>
    private RaycastHit hit;

    /// <summary>
    /// Seconds since the last attack, counted up by the attack coroutines and set back to 0 by
    /// AttackTarget.
    /// </summary>
    public float timeToAttack;

    /// <summary>
    /// True while the NPC is in shooting mode; it keeps LookTargetAndShooting's loop alive and
    /// makes FightPriority hold position instead of chasing.
    /// </summary>
    private bool priorityShoot = false;
    /// <summary>
    /// Set when the last shot's line was blocked by another object; while true, entering the
    /// follow, priority or shooting band does nothing.
    /// </summary>
    private bool alliesIsClose = false;
    /// <summary>
    /// Left null in the shown code, so yielding it waits a single frame.
    /// </summary>
    private YieldInstruction oneFrame;

    /// <summary>
    /// Must run before NPC_AI_StopMode, which dereferences npc_fight; an earlier range loop is
    /// stopped so only one runs at a time.
    /// </summary>
    public void NPC_AI_GetController(NPC_AI_FightController npcFight) {
        npc_fight = npcFight;
        npc_fight.handler.ctrl.character.Inventory.Weapons.SetCurrentWeapon(npc_fight.handler.ctrl.npcWeapon);
        if (shootRoutine != null) npc_fight.handler.ctrl.StopCoroutine(shootRoutine);
        shootRoutine = npc_fight.handler.ctrl.StartCoroutine(CheckRange());
    }

    public void NPC_AI_StopMode() {
        if (shootRoutine != null) npc_fight.handler.ctrl.StopCoroutine(shootRoutine);
        if (priorityShootRoutine != null) npc_fight.handler.ctrl.StopCoroutine(priorityShootRoutine);
        if (attackRoutine != null) npc_fight.handler.ctrl.StopCoroutine(attackRoutine);
        // Resetting to Null makes the first check after a later NPC_AI_GetController act even if
        // the band is the same; timeToAttack is not reset here.
        npc_rangeRangePrevious = AI_NPC_RangeRanges.Null;
        npc_fight.handler.ctrl.character.CombatControl.Target = null;
        priorityShoot = false;
        alliesIsClose = false;
        npc_fight.handler.ctrl.character.Inventory.Weapons.SetCurrentWeapon(WeaponsKinds.Fists);
    }

    /// <summary>
    /// Loops until stopped, waiting one frame before each check.
    /// </summary>
    private IEnumerator CheckRange() {
        while (true) {
            yield return oneFrame;
            DefineRange();
        }
    }

    #region Ranges + Behavior Controll

    /// <summary>
    /// Each comparison is independent, so a NaN distance fails them all and leaves the band
    /// unchanged. Because behaviour is chosen only on a band change, it runs once per band entry
    /// rather than every frame.
    /// </summary>
    private void DefineRange() {
        if (npc_fight.handler.targetDist <= range_StartHit) npc_rangeRange = AI_NPC_RangeRanges.StartHitMelee;
        if (npc_fight.handler.targetDist > range_StartHit && npc_fight.handler.targetDist <= range_StartShootAndWalkBack) npc_rangeRange = AI_NPC_RangeRanges.StartShootAndWalkBack;
        if (npc_fight.handler.targetDist > range_StartShootAndWalkBack && npc_fight.handler.targetDist <= range_PriorityShoot) npc_rangeRange = AI_NPC_RangeRanges.PriorityShootRange;
        if (npc_fight.handler.targetDist > range_PriorityShoot && npc_fight.handler.targetDist <= range_Follow) npc_rangeRange = AI_NPC_RangeRanges.FollowRange;
        if (npc_fight.handler.targetDist > range_Follow) npc_rangeRange = AI_NPC_RangeRanges.LostTarget;

        if (npc_rangeRange != npc_rangeRangePrevious) {
            npc_rangeRangePrevious = npc_rangeRange;
            DefineRangeMethod();
        }
    }

    /// <summary>
    /// While alliesIsClose is set, the run toward the target started by AlliesNear stays in charge
    /// through the middle bands; melee and lost-target still act.
    /// </summary>
    private void DefineRangeMethod() {
        switch (npc_rangeRange) {
            case AI_NPC_RangeRanges.LostTarget: {
                    AI_LostTarget();
                    break;
                }
            case AI_NPC_RangeRanges.FollowRange: {
                    if (!alliesIsClose) Move();
                    break;
                }
            case AI_NPC_RangeRanges.PriorityShootRange: {
                    if (!alliesIsClose) FightPriority();
                    break;
                }
            case AI_NPC_RangeRanges.StartShootAndWalkBack: {
                    if (!alliesIsClose) FightShooting();
                    break;
                }
            case AI_NPC_RangeRanges.StartHitMelee: {
                    FightMelee();
                    break;
                }
        }
    }

    /// <summary>
    /// Leaves shootRoutine, the range loop, running.
    /// </summary>
    private void StopAllRoutine() {
        if (priorityShootRoutine != null) npc_fight.handler.ctrl.StopCoroutine(priorityShootRoutine);
        if (attackRoutine != null) npc_fight.handler.ctrl.StopCoroutine(attackRoutine);
    }

    #endregion

    #region Attack

    /// <summary>
    /// Stops walking and enters shooting mode using the same coroutine as FightShooting;
    /// StopAllRoutine runs again right before the new routine starts.
    /// </summary>
    private void FightMelee() {
        StopAllRoutine();
        npc_fight.walker.AI.TypeMove = TypeLinearMove.Idle;
        npc_fight.walker.AI.Stop();
        priorityShoot = true;
        StopAllRoutine();
        attackRoutine = npc_fight.handler.ctrl.StartCoroutine(LookTargetAndShooting());
    }

    /// <summary>
    /// Counts toward meleeAtkSpeed, turns the character toward the target every frame, and once due
    /// and alive resets the timer.
    /// </summary>
    private IEnumerator LookTargetAndIdleHit() {
        while (true) {
            yield return null;

            timeToAttack += TimeManager.TimeDeltaTime;

            Transform _targ = npc_fight.handler.targetTF;
            if (_targ != null) {
                Vector3 targetLookVec = _targ.position;
                // Copying the own height keeps the turn around the vertical axis only.
                targetLookVec.y = npc_fight.handler.ctrl.CharTF.position.y;
                npc_fight.handler.ctrl.CharTF.LookAt(targetLookVec);
            }

            if (timeToAttack >= npc_fight.meleeAtkSpeed) {
                if (npc_fight.handler.ctrl.character.LifeControl.isLived) {
                    int MaxRand = Random.Range(1, 4);
                    timeToAttack = 0;
                }
            }
        }
    }

    /// <summary>
    /// Stops movement but leaves TypeMove as it was, unlike FightMelee.
    /// </summary>
    private void FightShooting() {
        npc_fight.walker.AI.Stop();
        priorityShoot = true;
        StopAllRoutine();
        attackRoutine = npc_fight.handler.ctrl.StartCoroutine(LookTargetAndShooting());
    }

    /// <summary>
    /// Ends on the first pass after priorityShoot turns false. Once the timer passes rangeAtkSpeed,
    /// it raycasts every frame until an attack resets the timer; while the character is dead the
    /// timer keeps counting and nothing fires.
    /// </summary>
    private IEnumerator LookTargetAndShooting() {
        while (priorityShoot) {
            yield return oneFrame;

            timeToAttack += TimeManager.TimeDeltaTime;

            if (timeToAttack >= npc_fight.rangeAtkSpeed) {
                if (npc_fight.handler.ctrl.character.LifeControl.isLived) {
                    Transform _aimTF = npc_fight.handler.ctrl.character.IK.AimIK.AimTransform;
                    if (_aimTF != null) {
                        // Ray of up to 100 units against all layers, triggers ignored, stored in
                        // hit.
                        Physics.Raycast(_aimTF.position, _aimTF.forward, out hit, 100, -1, QueryTriggerInteraction.Ignore);
                    }
                    else {
                        // A cleared hit has no collider, so a missing aim transform counts as a
                        // clear line.
                        hit = new RaycastHit();
                    }
                    TestHit();
                }
            }
        }
    }

    /// <summary>
    /// Nothing hit, or the target's own GameObject hit, means attack. A collider on a child of the
    /// target counts as a blocker. Hitting the NPC itself does nothing and keeps the timer, so the
    /// next frame casts again.
    /// </summary>
    public void TestHit() {
        if (hit.collider == null) { AttackTarget(); return; }
        GameObject targetObject = hit.collider.gameObject;

        if (targetObject == npc_fight.handler.targetTF.gameObject) {
            AttackTarget();
            return;
        }

        if (targetObject != npc_fight.handler.ctrl.gameObject) {
            // The guard makes AlliesNear run once per blocked streak.
            if (!alliesIsClose) {  alliesIsClose = true; AlliesNear();}
        }
    }

    private void AttackTarget() {
        // A clear line ends the repositioning run: the flag is cleared and the walker stopped.
        if (alliesIsClose) { alliesIsClose = false; npc_fight.walker.AI.Stop();}
        npc_fight.handler.ctrl.character.CombatControl.Target = npc_fight.handler.targetTF;
        npc_fight.handler.ctrl.character.CombatControl.InputData.Attack = 1;
        // The next shot waits a full rangeAtkSpeed.
        timeToAttack = 0;
    }

    /// <summary>
    /// Same walker setup as Move, but coroutines and priorityShoot are kept, so firing checks
    /// continue while running and the next clear line stops the run.
    /// </summary>
    private void AlliesNear() {
        npc_fight.handler.ctrl.character.CombatControl.Target = null;
        npc_fight.walker.AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Dynamic;
        npc_fight.walker.AI.SetTarget(npc_fight.handler.targetTF);
        npc_fight.walker.IgnoreWalking = true;
        npc_fight.walker.AI.autoStopDisable = true;
        npc_fight.walker.AI.TypeMove = TypeLinearMove.Run;
        npc_fight.walker.AI.Resume();
    }

    /// <summary>
    /// Coming in from the shooting band (priorityShoot true) the NPC holds position and keeps
    /// firing; coming from farther it chases until the shooting band is reached.
    /// </summary>
    private void FightPriority() {
        if (priorityShoot)
            npc_fight.walker.AI.TypeMove = TypeLinearMove.Idle;
        else
            Move();
    }

    #endregion

    /// <summary>
    /// Ends shooting mode and clears the combat target, then makes the walker run after the moving
    /// target.
    /// </summary>
    private void Move() {
        StopAllRoutine();
        priorityShoot = false;
        npc_fight.handler.ctrl.character.CombatControl.Target = null;
        npc_fight.walker.AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Dynamic;
        npc_fight.walker.AI.SetTarget(npc_fight.handler.targetTF);
        npc_fight.walker.IgnoreWalking = true;
        npc_fight.walker.AI.autoStopDisable = true;
        npc_fight.walker.AI.TypeMove = TypeLinearMove.Run;
        npc_fight.walker.AI.Resume();
    }

    /// <summary>
    /// Leaving the follow range hands shutdown back to the fight controller.
    /// </summary>
    private void AI_LostTarget() {
        npc_fight.NPC_AI_ForceShutDown();
    }
}
