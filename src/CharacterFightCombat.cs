/*
 * Drives CombatControl's combat state through a table of StateInfo rows indexed by
 * CharacterWeaponCombat values. Each Update fills inputParams and picks the highest-priority
 * allowed transition from the current row. It then starts CombatControl.Transition with that row's
 * speedTrans and cross-fades the matching clip on animator layer 1 using speedAnimTrans. When
 * CurrentState has changed, the new row's ActionStart runs; rows 6 and 7 rely on a shared
 * TimerActionModule built with 0.1 to decide when their action has ended.
 */
using UnityEngine;

public class CharacterFightCombat : AbstractFightCombat, IState {
	private CharacterCombat CombatControl;
	private bool isActive;
	private TimerActionModule actionModule;
	/// <summary>
	/// One row per state; in each row, index i of priorityTrans, speedTrans and speedAnimTrans
	/// describes the transition to state i.
	/// </summary>
	private StateInfo[] statesInfo;

	/// <summary>
	/// One flag per target state, filled by CheckInput.
	/// </summary>
	private int[] inputParams;

	public CharacterFightCombat(CharacterCombat combatControl) : base() {
		this.CombatControl = combatControl;
		inputParams = new int[StaticDataCharacterCombat.CountCharacterWeaponActions];
		statesInfo = new StateInfo[StaticDataCharacterCombat.CountCharacterWeaponActions];
		actionModule = new TimerActionModule(0.1f);

		statesInfo[0] =  new StateInfo(1) {
			priorityTrans = new int[]{0, 3, 2, 0, 4, 0, 5, 6},
			speedTrans =  new float[]	  { 0,    0.25f,    0.25f,   0,   0, 0, 0, 0},
			speedAnimTrans =  new float[]      {	0,   0.25f,  0.25f,  0,   0.25f, 0, 0, 0.25f},
			CheckActionEnd = emptyTrue,
			ActionStart = empty
		};
		statesInfo[1] = new StateInfo(2) {
			priorityTrans = new int[]{1, 0, 3, 0, 4, 0, 0, 0},
			speedTrans =  new float[]	  {0,    0,       0.15f,   0,   0,    0, 0, 0},
			speedAnimTrans =  new float[]     {0.1f, 0,      0.15f,   0,   0.15f,  0, 0, 0},
			CheckActionEnd = emptyTrue,
			ActionStart = empty
		};
		statesInfo[2] = new StateInfo(2) {
			priorityTrans = new int[]{1, 3, 0, 4, 5, 0, 0, 0},
			speedTrans =  new float[]	  {	0, 0, 0, 0, 0, 0, 0, 0},
			speedAnimTrans =  new float[]     {0.25f, 0.15f, 0, 0.1f, 0.15f, 0, 0, 0},
			CheckActionEnd = emptyTrue,
			ActionStart = empty
		};
		statesInfo[3] = new StateInfo(3) {
			priorityTrans = new int[]{0, 0, 1, 2, 0, 4, 0, 0},
			speedTrans =  new float[]	 { 0, 0, 0, 0, 0, 0, 0, 0},
			speedAnimTrans =  new float[]    { 0, 0, 0.1f, 0, 0, -0.1f,  0, 0},
			CheckActionEnd = emptyTrue,
			ActionStart = empty
		};
		statesInfo[4] = new StateInfo(4) {
			priorityTrans = new int[]{1, 3, 2, 0, 0, 0, 0, 5},
			speedTrans =  new float[]	 { 0.25f, 0.25f, 0.25f, 0, 0, 0, 0, 0},
			speedAnimTrans =  new float[]    { 0.25f, 0.25f, 0.25f, 0, 0, 0, 0, 0.25f},
			CheckActionEnd = emptyTrue,
			ActionStart = empty
		};
		statesInfo[5] = new StateInfo(3) {
			priorityTrans =  new int[]{0, 0, 1, 2, 0, 0, 0, 0},
			speedTrans =  new float[]     {0, 0, 0, 0, 0, 0, 0, 0},
			speedAnimTrans =  new float[]	  {0, 0, 0.1f, 0.1f, 0, 0, 0, 0},
			CheckActionEnd = emptyTrue,
			ActionStart = empty
		};

		statesInfo[6] = new StateInfo(2) {
			priorityTrans = new int[]{1, 0, 0, 0, 0, 0, 0, 3},
			speedTrans = new float[]	{ 0, 0, 0, 0, 0, 0, 0, 0.1f},
			speedAnimTrans = new float[]{ 0.15f, 0, 0, 0, 0, 0, 0, 0.1f},
			CheckActionEnd = CheckPickUpEnd,
			ActionStart = ChangeActionModule
		};

		statesInfo[7] = new StateInfo(3) {
			priorityTrans = new int[]{1, 0, 0, 0, 0, 0, 2, 0},
			speedTrans = new float[]	 { 0, 0, 0, 0, 0, 0, 0, 0},
			speedAnimTrans = new float[]{ 0.15f, 0, 0, 0, 0, 0, 0.15f, 0},
			CheckActionEnd = CheckActionEnd,
			ActionStart = ChangeActionModule
		};
	}

	public void Start() {
		// Layer 1 weight is 0 while this state is active and is set back to 1 on Exit.
		CombatControl.Anim.SetLayerWeight(1, 0);
		isActive = true;
	}

	public void Exit() {
		CombatControl.Anim.SetLayerWeight(1, 1);
		isActive = false;
	}

	public bool Finish {
		get {
			// Always false, so this state never reports itself done.
			return false;
		}
	}


	public void Update() {
		if(!isActive) return;

		actionModule.Update();

		CharacterWeaponCombat state = CombatControl.CurrentState;
		CharacterWeaponCombat ns = CombatControl.NextState;

		CharacterWeaponCombat prevState = state;

		// Indexing by the enum value requires every CharacterWeaponCombat value to be below
		// CountCharacterWeaponActions.
		StateInfo curState = statesInfo[(int)state];

		int newState = CheckNextState(curState);

		if(newState > -1) {
			CharacterWeaponCombat actState = (CharacterWeaponCombat)newState;
			// Skips a target that is already current or already pending as NextState, so a held
			// input does not restart the transition every frame.
			if(state != actState && actState != ns) {
				// When state != ns, another target is pending; that transition is cancelled before
				// the new target is set.
				if(state != ns) CombatControl.Transition.Cancel();
				CombatControl.NextState = actState;
				CombatControl.Transition.Start(curState.speedTrans[newState]);

				// A negative time skips the cross-fade; for example, row 3 to state 5 (−0.1) only
				// starts the transition.
				if(curState.speedAnimTrans[newState] >= 0)
					CombatControl.Anim.CrossFadeInFixedTime(AnimHashes.CombatStates[newState], curState.speedAnimTrans[newState], 1);
			}
		}

		// ActionStart runs once, for the row CurrentState now points at, when CurrentState differs
		// from the value read at the top of this call.
		if(prevState != CombatControl.CurrentState) {
			statesInfo[(int)CombatControl.CurrentState].ActionStart();
		}
	}

	void ChangeActionModule() {
		actionModule.Reset();
	}

	int CheckActionEnd() {
		return actionModule.CanAct();
	}

	int CheckPickUpEnd() {
		int ch = CheckActionEnd();
		// Marks the weapon as equipped when CheckActionEnd returns 1.
		if(ch == 1) CombatControl.IsEquipWeapon = true;
		return ch;
	}

	/// <summary>
	/// Branch-free search. When CheckActionEnd returns 1 the bar is 0; otherwise the bar is the
	/// row's priority, so only transitions with a higher priority can interrupt. Each set flag
	/// whose priority beats the bar becomes the choice and raises the bar, and ties keep the lower
	/// index. Example: in row 0 with the action ended and flags 2 and 7 set, 2 beats 0 (bar 2),
	/// then 7's priority 6 beats 2, so 7 is returned. If no flag wins, the result is −1.
	/// </summary>
	int CheckNextState(StateInfo curState) {
		CheckInput(CombatControl.InputData);

		int max = -1;

		int p = curState.CheckActionEnd();
		int neg = 1 - p;
		int pBestState = curState.priority * neg;

		for(int i = 0; i < inputParams.Length; ++i) {
			// temp is 1 only when flag i has its low bit set and its priority is strictly above
			// the bar; the next two lines then take i and its priority, otherwise they keep the
			// old values.
			int temp = inputParams[i] & (pBestState < curState.priorityTrans[i] ? 1 : 0);
			max = max * (1 - temp) + i * temp;
			pBestState = pBestState * (1 - temp) + curState.priorityTrans[i] * temp;
		}

		return max;
	}

	void CheckInput(InputCharacterCombat input)
	{
		// Only slots 6 and 7 are copied from the input here.
		inputParams[7] = input.ReturnInBackWeapon;
		inputParams[6] = input.PickUpWeapon;

		int anyFlag = 0;

		for(int i = 0; i < inputParams.Length; ++i) {
			anyFlag |= inputParams[i];
		}

		// Slot 0 is set to 1 only when the OR taken over all slots is 0.
		inputParams[0] = 1 - anyFlag;
	}
}
