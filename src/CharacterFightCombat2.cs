/*
 * Handles melee attack input through the character's movement controller and an animation-start
 * event. Update consumes the Attack input: it switches a moving character into the Fight ground
 * state, or queues a follow-up attack while fighting. When the animator reports the Attack state
 * beginning, OnAttack commits the queued attack as an action value on the Animator.
 */
using UnityEngine;

class CharacterFightCombat2 : IState {
	public int CurAttack;
	public int NextAttack;

	CharacterCombat _combatControl;
	ThirdPersonCharacter _moveCtrl;

	CharacterInfo _info;

	float _timeToWaitAttack;

	float _timerWaitAttack;

	bool isActive;

	public CharacterFightCombat2(CharacterInfo info, float timeToWaitAttack) {
		_info = info;
		_moveCtrl = info.MoveControl;
		_combatControl = info.CombatControl;
		_timeToWaitAttack = timeToWaitAttack;
	}

	public void SetCombatControl(CharacterCombat combat) {
		_combatControl = combat;
	}

	private void OnAnimBeginState(int i) {
		CharacterWeaponCombat w = (CharacterWeaponCombat)i;
		if(w == CharacterWeaponCombat.Attack) {
			OnAttack();
		}
	}

	private void OnAttack() {
		_combatControl.CurrentState = CharacterWeaponCombat.Attack;

		CurAttack = NextAttack;

		// Action is 3 per queued attack: NextAttack 1 gives 3, and 0 gives 0.
		_moveCtrl.Input.Action = 3 * NextAttack;

		_info.Anim.SetInteger(AnimHashes.i_Action, _moveCtrl.Input.Action);

		NextAttack = 0;
	}

	public void Start() {
		// Subscribed only between Start and Exit, so OnAttack fires only while this state is
		// active.
		_info.AW.AnimStart += OnAnimBeginState;

		_info.Anim.CrossFadeInFixedTime(AnimHashes.CombatStates[6], 0.25f, 1);

		isActive = true;
	}
		
	public void Exit() {
		isActive = false;

		_info.AW.AnimStart -= OnAnimBeginState;

		NextAttack = 0;

		_info.Anim.CrossFadeInFixedTime(AnimHashes.CombatStates[7], 0.25f, 1);
	}
		
	public bool Finish {
		get {
			return false;
		}
	}

	bool CheckInCloseObstacle(out Collider[] clds) {
		clds = null;
		return false;
	}

	public void Update() {
		if(!isActive) return;

		if(_combatControl.InputData.Attack == 1) {
			InputThirdCharacter input = _moveCtrl.Input;
			CharacterGroundState state = _moveCtrl.StateGround;

			if(state == CharacterGroundState.Move) {
				input.GroundState[(int)CharacterGroundState.Fight] = 1;
				input.StateMove[(int)CharacterMoveState.Stand] = 1;
				input.TypeMove[(int)CharacterMoveType.Linear] = 1;
			}

			if(state == CharacterGroundState.Fight) {
				NextAttack = CurAttack;
				// On the first press, Action 3 is requested directly; later presses queue the
				// follow-up in NextAttack.
				if(CurAttack == 0) {
					input.Action = 3;
				}
				CurAttack = 1;
			}

		}
		// Cleared on every active update so that one press is handled once.
		_combatControl.InputData.Attack = 0;
	}
}
