/*
 * Runs the ranged-weapon combat state machine, using the same priority-table scheme as
 * CharacterFightCombat but with rows that call into an IRangeWeapon. Entering state 3 calls
 * weapon.Attack() and entering state 4 starts a reload. States 2, 4 and 5 end when the aim input,
 * weapon.IsReload or weapon.IsAttack drop to 0. CheckInput builds the flags from player input and
 * weapon state, masking out transitions the current row forbids, and Update applies the chosen
 * transition.
 */
using UnityEngine;

public class CharacterRangeCombat : AbstractFightCombat, IState {
	private CharacterCombat CombatControl;

	private IRangeWeapon weapon;

	private TimerActionModule actionModule;

	bool isActive;

	private StateInfo[] statesInfo;

	private int[] inputParams;

	public CharacterRangeCombat(CharacterCombat CombatControl, IRangeWeapon weapon) {
		this.CombatControl = CombatControl;
		this.weapon = 	weapon;
		inputParams  =	    new int[StaticDataCharacterCombat.CountCharacterWeaponActions];
		statesInfo =	    new StateInfo[StaticDataCharacterCombat.CountCharacterWeaponActions];
		// Timer used by rows 6 and 7; it is reset whenever either of those states is entered.
		actionModule = new TimerActionModule(0.4f);


		statesInfo[0] =  new StateInfo(1) {
			priorityTrans = new int[]{0, 3, 2, 0, 4, 0, 5, 6},
			speedTrans =  new float[]	  { 0,    0.25f,    0.25f,   0,   0, 0, 0, 0},
			speedAnimTrans =  new float[]      {	0,   0.25f,  0.25f,  0,   0.25f, 0, 0.25f, 0.25f},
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
		// Ends once the aim input is 0, since CheckAim returns 1 − Aim.
		statesInfo[2] = new StateInfo(2) {
			priorityTrans = new int[]{1, 3, 0, 4, 5, 0, 0, 6},
			speedTrans =  new float[]	  {0.25f, 0, 0, 0, 0, 0, 0, 0},
			speedAnimTrans =  new float[]     {0.25f, 0.15f, 0, 0.1f, 0.15f, 0, 0, 0.25f},
			CheckActionEnd = CheckAim,
			ActionStart = empty
		};
		// Entering this state calls weapon.Attack() once through ActionStart.
		statesInfo[3] = new StateInfo(4) {
			priorityTrans = new int[]{1, 0, 2, 3, 0, 5, 0, 0},
			speedTrans =  new float[]	 { 0, 0, 0, 0, 0, 0, 0, 0},
			speedAnimTrans =  new float[]    { 0, 0, 0.1f, 0, 0, -0.1f,  0, 0},
			CheckActionEnd = emptyTrue,
			ActionStart = Attack
		};
		// Starts the reload on entry and counts as ended once weapon.IsReload is 0.
		statesInfo[4] = new StateInfo(4) {
			priorityTrans = new int[]{1, 3, 2, 0, 0, 0, 0, 5},
			speedTrans =  new float[]	 { 0.25f, 0.25f, 0.25f, 0, 0, 0, 0, 0},
			speedAnimTrans =  new float[]    { 0.25f, 0.25f, 0.25f, 0, 0, 0, 0, 0.25f},
			CheckActionEnd = CheckReload,
			ActionStart = Reload
		};
		// Ends once weapon.IsAttack is 0. After that, slot 0 (priority 1) returns to state 0
		// unless slot 2, 3 or 4 with a higher priority is set.
		statesInfo[5] = new StateInfo(5) {
			priorityTrans =  new int[]{1, 0, 2, 3, 4, 0, 0, 0},
			speedTrans =  new float[]     {0.2f, 0, 0, 0, 0, 0, 0, 0},
			speedAnimTrans =  new float[]	  {0.2f, 0, 0.1f, 0.1f, 0.25f, 0, 0, 0},
			CheckActionEnd = CheckEndAttack,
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

	public void SetWeapon(IRangeWeapon weapon) {
        this.weapon = weapon;
	}

	public void SetCombatControl(CharacterCombat CombatControl) {
        this.CombatControl = CombatControl;
	}

	/// <summary>
	/// Replaces both references. The weapon must be non-null before an active Update, because
	/// CheckInput reads weapon.Ammo on every call.
	/// </summary>
	public void Set(CharacterCombat CombatControl, IRangeWeapon weapon)
	{
        SetCombatControl(CombatControl);
		SetWeapon(weapon);
	}

	int CheckAim() {
        return 1 - CombatControl.InputData.Aim;
	}

	int CheckReload() {
        return 1 - weapon.IsReload;
	}

	void Reload() {
        weapon.StartReload();
	}

	int CheckEndAttack() {
        return 1 - weapon.IsAttack;
	}

	int CheckAttack() {
        return weapon.IsAttack;
	}

	void Attack() {
        weapon.Attack();
	}

	void ChangeActionModule() {
        actionModule.Reset();
	}

	int CheckActionEnd() {
        return actionModule.CanAct();
	}

	int CheckPickUpEnd() {
        int ch = CheckActionEnd();
		if(ch == 1) CombatControl.IsEquipWeapon = true;
		return ch;
	}

	public void Start() {
        // Start and Exit only toggle the active flag and leave animator layer weights untouched.
        isActive = true;
	}


	public void Exit() {
        isActive = false;
	}

	bool CheckInCloseObstacle(out Collider[] clds) {
        clds = null;
		return false;
	}

	void CheckInput2(InputCharacterCombat input) {
        input.Reload |= 		CombatControl.AutoReload ? (weapon.Ammo.IsEmptyCage ? 1 : 0) : 0;
		int wAttack = weapon.IsAttack;
		inputParams[4] = input.Reload * weapon.CanReload;
		inputParams[2] = input.Aim | input.Attack;
		inputParams[7] = input.ReturnInBackWeapon;
		inputParams[6] = input.PickUpWeapon;
		inputParams[0] = 0;
		int eWeapon = weapon.IsAttack;
		inputParams[5] = wAttack;
		inputParams[3] = input.Attack * (1 - eWeapon);
		inputParams[0] = 1;
	}

	void CheckInput(InputCharacterCombat input, StateInfo si) {
        // With AutoReload, an empty cage requests a reload unless IsFullEmpty is also true; the
        // request is ORed into input.Reload on the input object.
        input.Reload |=  CombatControl.AutoReload ? ((weapon.Ammo.IsEmptyCage && !weapon.Ammo.IsFullEmpty) ? 1 : 0) : 0 ;
		// Nonzero only when both the reload request and weapon.CanReload are nonzero.
		inputParams[4] = input.Reload * weapon.CanReload;
		inputParams[2] = input.Aim | input.Attack;
		inputParams[7] = input.ReturnInBackWeapon;
		inputParams[6] = input.PickUpWeapon;
		int wAttack = weapon.IsAttack;
		inputParams[5] = wAttack;
		// A new shot is flagged only while the weapon is not already attacking; slot 5 instead
		// follows an attack that is in progress.
		inputParams[3] = input.Attack * (1 - wAttack);
		// Slot 0 is always offered, so an ended action can fall back to state 0.
		inputParams[0] = 1;

		int[] priorities = si.priorityTrans;
		// Clears slots whose target has priority 0 or less in the current row. Example: in row 3,
		// {1,0,2,3,0,5,0,0}, slots 1, 4, 6 and 7 become 0.
		for(int i = 0; i < priorities.Length; ++i) {
			inputParams[i] *= priorities[i] <= 0 ? 0 : 1;
		}
	}

	public bool Finish {
		get {
			return false;
		}
	}

	/// <summary>
	/// Same selection as CharacterFightCombat. The bar is 0 when the row's CheckActionEnd returns
	/// 1, and the row's priority otherwise. The set slot with the highest strictly greater priority
	/// wins, ties keep the lower index, and −1 means no change.
	/// </summary>
	int CheckNextState(StateInfo si) {
        CheckInput(CombatControl.InputData, si);

		int p = (int)CombatControl.NextState;
		int max = -1;

		int p2 = si.CheckActionEnd();
		int neg = 1 - p2;
		int pBestState = si.priority * neg;

		for(int i = 0; i < inputParams.Length; ++i) {
			int temp = inputParams[i] & (pBestState < si.priorityTrans[i] ? 1 : 0);
			max = max * (1 - temp) + i * temp;
			pBestState = pBestState * (1 - temp) + si.priorityTrans[i] * temp;
		}

		return max;
	}

	public void Update() {
        if(!isActive) return;

		actionModule.Update();

		CharacterWeaponCombat state = CombatControl.CurrentState;
		CharacterWeaponCombat ns = CombatControl.NextState;

		CharacterWeaponCombat prevState = state;

		StateInfo curState = statesInfo[(int)state];

		int newState = CheckNextState(curState);

		if(newState > -1) {
			CharacterWeaponCombat actState = (CharacterWeaponCombat)newState;
			// Ignored when the target is already current or already pending; a different pending
			// target is cancelled first.
			if(state != actState && actState != ns) {
				if(state != ns) CombatControl.Transition.Cancel();
				CombatControl.NextState = actState;
				CombatControl.Transition.Start(curState.speedTrans[newState]);

				// A negative time (row 3 to state 5) starts the transition without a cross-fade on
				// layer 1.
				if(curState.speedAnimTrans[newState] >= 0)
					CombatControl.Anim.CrossFadeInFixedTime(AnimHashes.CombatStates[newState], curState.speedAnimTrans[newState], 1);
			}
		}

		// Entry actions such as weapon.Attack() or StartReload() run here, once, when CurrentState
		// differs from the value read at the top of this call.
		if(prevState != CombatControl.CurrentState) {
			statesInfo[(int)CombatControl.CurrentState].ActionStart();
		}
	}
}
