/*
 * Holds the combat stats for one NPC and chooses its fight mode. The handler's controller (ctrl)
 * supplies haveWeapon, which becomes canShoot. NPC_AI_GetFightMode then builds a shooting or melee
 * mode and binds it back to this object. NPC_AI_GetHandler must run first, because every other
 * method reaches the NPC through handler.
 */
using UnityEngine;


public class NPC_AI_FightController {

	public AI_Ctrl_TasksFightHandler handler;

	public I_AI_FightMode mode;

	public bool canShoot;

	public WalkerController walker;

	public float meleeAtkSpeed;
	public float meleeDMG;

	public float rangeAtkSpeed;
	public float rangeDMG;

	const float AINPC_FightMelee_DefaultAtkSpeed = 1.7f;
	const float AINPC_FightMelee_DefaultDMG = 2f;



	public void NPC_AI_GetHandler(AI_Ctrl_TasksFightHandler _handler){
		handler = _handler;
		walker = handler.ctrl.lines;

		NPC_AI_GetWeaponInstruments ();
		NPC_AI_GetMeleeCurrentHandStats ();
	}

	public void NPC_AI_GetInstruments(){
		NPC_AI_GetWeaponInstruments ();

		NPC_AI_GetMeleeCurrentHandStats ();
	}

	public void NPC_AI_GetFightMode(){
		if (canShoot) {
			mode = new NPC_AI_FightShooting ();
		} else if (canShoot == false) {
			mode = new NPC_AI_FightMelee ();
		}

		mode.NPC_AI_GetController (this);
	}

	public void NPC_AI_GetWeaponInstruments(){
		canShoot = handler.ctrl.haveWeapon;
		if (canShoot == true) {
		NPC_AI_GetShotingCurrentStats ();
		} else if (canShoot == false) {
		NPC_AI_GetMeleeCurrentHandStats ();

		}

	}

	void NPC_AI_GetMeleeCurrentHandStats(){
		meleeAtkSpeed = AINPC_FightMelee_DefaultAtkSpeed;
		meleeDMG = AINPC_FightMelee_DefaultDMG;

		// Starts from the defaults of 1.7 and 2. Each MeleeWeap entry overwrites them, so the last
		// such entry in the list wins.
		foreach (AI_EquipmentWeapon _w in handler.ctrl.weapon) {
			if (_w.type == AI_EquipmentType.MeleeWeap) {
				meleeAtkSpeed = _w.attackSpeed;
				meleeDMG = _w.weapDMG;
			}
		}
	}

	void NPC_AI_GetShotingCurrentStats(){
		rangeAtkSpeed = 0.5f;
	}

	public void NPC_AI_StopControl(){
		if (mode == null) {
			return;
		}
		// Stops every coroutine on the NPC's controller component, not only the ones the mode
		// started.
		handler.ctrl.StopAllCoroutines ();
		mode.NPC_AI_StopMode ();
		mode = null;
	}

	public void NPC_AI_ForceShutDown(){
		handler.ctrl.StopAllCoroutines ();
		mode.NPC_AI_StopMode ();
		mode = null;
		// Once the mode is torn down, the NPC leaves FightingState with ExitToRelevant.
		handler.ctrl.taskManager.ExitState (AI_NPC_States.FightingState, 0, AI_NPC_ExitOrderTypo.ExitToRelevant);
	}
}
