/*
 * Melee fight mode. A coroutine on handler.ctrl sorts targetDist into a zone each frame, and a
 * zone change triggers an action: strike when close, run after the target when farther away, or
 * shut the fight down when the target is out of range. Striking runs a second coroutine that keeps
 * the NPC facing the target and cycles the attack timer. NPC_AI_StopMode stops both coroutines.
 */
using System.Collections;
using UnityEngine;

public class NPC_AI_FightMelee : I_AI_FightMode {

	NPC_AI_FightController NPCFightController;

	Coroutine meleeCoroutine;
	Coroutine zoneChecker;

	AI_NPC_MeleeRanges curZone;
	AI_NPC_MeleeRanges newZone;

	const float AINPC_MeleeRange_InStartFightDist = 0.8f;
	const float AINPC_MeleeRange_InFollowDist = 1.4f;
	const float AINPC_MeleeRange_InQueueDist = 2500f;


	IEnumerator Coroutine_NPC_AI_CheckZone(){
		while (true) {
			yield return null;
			NPC_AI_DistanceChecker ();
		}
	}

	void NPC_AI_DistanceChecker(){
		// Between 0.8 and 1.4 no test matches, so newZone keeps its previous value. A distance of
		// 1.0 therefore neither starts nor stops hitting, and the same holds at exactly 2500.
		if (NPCFightController.handler.targetDist <= AINPC_MeleeRange_InStartFightDist) {
			newZone = AI_NPC_MeleeRanges.StartHit;
		}
		if (NPCFightController.handler.targetDist >= AINPC_MeleeRange_InFollowDist &&  NPCFightController.handler.targetDist < AINPC_MeleeRange_InQueueDist) {
			newZone = AI_NPC_MeleeRanges.FollowZone;
		}
		if (NPCFightController.handler.targetDist > AINPC_MeleeRange_InQueueDist) {
			newZone = AI_NPC_MeleeRanges.LostTarget;
		}
		// Acting only on a change keeps the per-frame check from restarting the hit coroutine or
		// reissuing movement every frame.
		if (newZone != curZone) {
			curZone = newZone;
			NPC_AI_PrepareRange ();
		}

	}

	void NPC_AI_PrepareRange(){
		switch (curZone) {
		case AI_NPC_MeleeRanges.LostTarget:
			NPC_AI_ForceExit ();
			break;
		case AI_NPC_MeleeRanges.FollowZone:
			NPC_AI_Following ();
			break;
			case AI_NPC_MeleeRanges.StartHit:
			NPC_AI_Hitting ();
			break;
		}
	}

	void NPC_AI_Hitting(){
		Debug.Log ("AI: Start Hit");
		NPCFightController.walker.AI.TypeMove = TypeLinearMove.Idle;
		NPCFightController.walker.AI.Stop ();

		// Starting the timer at the full attack speed makes the first swing due at once: with
		// speed 1.7, the timer reads at least 1.7 after one tick and resets to 0.
		meleeCurTimer = NPCFightController.meleeAtkSpeed;

		if (meleeCoroutine != null) {
			NPCFightController.handler.ctrl.StopCoroutine (meleeCoroutine);
		}
		meleeCoroutine = NPCFightController.handler.ctrl.StartCoroutine(Coroutine_AI_NPC_FightMelee_Hitting ());
	
	}

	float meleeCurTimer;


	IEnumerator Coroutine_AI_NPC_FightMelee_Hitting () {
		while (true) {
			yield return null;
			meleeCurTimer += TimeManager.TimeDeltaTime;

			Transform _targ = NPCFightController.handler.targetTF;
			if(_targ != null){
			Vector3 _tar = _targ.position;
			// Setting the target's height to the NPC's own keeps LookAt turning only around the
			// vertical axis.
			_tar.y = NPCFightController.handler.ctrl.CharTF.position.y;
			NPCFightController.handler.ctrl.CharTF.LookAt(_tar);
			} else {
				yield return null;
			}
			
			if(meleeCurTimer >= NPCFightController.meleeAtkSpeed){
				// The integer Range excludes its upper bound, so it yields 1 to 3.
				int _anim = UnityEngine.Random.Range(1,4);
				meleeCurTimer = 0;
			}



		}


	}


	void NPC_AI_Following(){

		// Hitting stops before the walker's AI takes over and chases targetTF as a dynamic target.
		if (meleeCoroutine != null) {
			NPCFightController.handler.ctrl.StopCoroutine (meleeCoroutine);
		}

		Debug.Log ("AI: Follow");
		NPCFightController.walker.AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Dynamic;
		NPCFightController.walker.AI.SetTarget (NPCFightController.handler.targetTF);

		NPCFightController.walker.IgnoreWalking = true;
		NPCFightController.walker.AI.autoStopDisable = true;
		NPCFightController.walker.AI.TypeMove = TypeLinearMove.Run;
		NPCFightController.walker.AI.Resume ();


	}

	void NPC_AI_ForceExit(){
		NPCFightController.NPC_AI_ForceShutDown ();
	}


	public void NPC_AI_GetController (NPC_AI_FightController _controller){
		NPCFightController = _controller;
		if (zoneChecker != null) {
			NPCFightController.handler.ctrl.StopCoroutine (zoneChecker);
		}

		zoneChecker = NPCFightController.handler.ctrl.StartCoroutine (Coroutine_NPC_AI_CheckZone ());
	}

	public void NPC_AI_StopMode(){
		if (zoneChecker != null) {
			NPCFightController.handler.ctrl.StopCoroutine (zoneChecker);
		}

		if (meleeCoroutine != null) {
			NPCFightController.handler.ctrl.StopCoroutine (meleeCoroutine);
		}
		// Resetting to Null makes the zone held before stopping count as a change again.
		curZone = AI_NPC_MeleeRanges.Null;
	}

	enum AI_NPC_MeleeRanges{
		Null,
		StartHit,
		FollowZone,
		LostTarget

	}

}
