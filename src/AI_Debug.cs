/*
 * Debug hooks, driven from the Inspector, for one NPC. Each public method acts on the
 * NPC_HumanAI_Controller cached from the same GameObject: it sets a task through taskManager,
 * changes fear or agro points, deals damage or equips a weapon. The arguments come from the
 * Inspector fields. Update handles the per-frame flags: showDistance logs the squared distance to
 * the player, and panicRUN sends the NPC running away from the player. Awake must run before any
 * other method, because all of them use the cached controller.
 */
using UnityEngine;

public class AI_Debug : MonoBehaviour {
	AI_Debug self_this;
	NPC_HumanAI_Controller NPCController;
	public bool forceTask;
	public int fearPoint;
	public int damage;
	public Transform attackTF;
	public Transform dangerTF;
	public Transform moveTF;
	public Transform followTF;
	public Transform lookTF;
	public WeaponsKinds weapADD;
	public AI_NPC_States states;
	public AI_NPC_ExitOrderTypo exitTypo;
	public int task;
	public UIGamePanel pan;
	public bool panicRUN;
	public bool showAngle;
	public bool showDistance;

	void Awake(){
		// Every other method dereferences this cached reference, so the controller component must
		// sit on the same GameObject.
		NPCController = GetComponent<NPC_HumanAI_Controller>();
	}

	void Update(){
		if (showAngle) {
		Vector3 _direction = Player.CurrentObjectPlayerControl.position;
		Vector3 _npc = transform.position;
		}

		if (showDistance) {
		
		float _pX1, _pY1, _pZ1;
		Vector3 _pos1 = Player.CurrentObjectPlayerControl.position;
		_pX1 = _pos1.x;
		_pY1 = _pos1.y;
		_pZ1 = _pos1.z;

		Vector3 _pos0 = NPCController.CharTF.position;
		// This is the squared distance, with no square root taken: an offset of (3, 4, 0) from the
		// player logs 25, not 5.
		float _t5s = (_pos0.x - _pX1) * (_pos0.x - _pX1) + (_pos0.y - _pY1) * (_pos0.y - _pY1) + (_pos0.z - _pZ1) * (_pos0.z - _pZ1);
		Debug.Log(_t5s);
		}

		if (panicRUN) {
			// The target lies 75 times the player-to-NPC offset beyond the NPC. An NPC standing 2
			// units east of the player gets a point 150 units further east. The destination is
			// recomputed and reissued every frame while the flag stays set.
			var _dir = transform.position + (transform.position - Player.CurrentObjectPlayerControl.position) * 75;
			NPCController.lines.AI.TypeMove = TypeLinearMove.Run;
			NPCController.lines.AI.Agent.SetDestination(_dir);
		}
	}



	public void Weap_AddPistol(){
		NPCController.NPC_RangeWeaponTable (WeaponsKinds.G_17, AI_EquipmentType.RangeWeap, 2f, 15);
		NPCController.fightHandler.fightCtrl.NPC_AI_GetInstruments ();
	}

	public void Weap_Add(){
		// The flag is set before the fight controller is refreshed, because
		// NPC_AI_GetWeaponInstruments copies haveWeapon into canShoot.
		NPCController.haveWeapon = true;
		NPCController.npcWeapon = weapADD;
		CharacterInventory _inventory = NPCController.character.Inventory;
		_inventory.Weapons.AddOrActivateWeapon(weapADD);
		GlobalWeapon _g = _inventory.Weapons.GetWeaponByFamilyInType (weapADD);
		_inventory.Weapons.AddAmmo (weapADD, 100, false);
		_inventory.Weapons.SetCurrentWeapon (weapADD);

		NPCController.fightHandler.fightCtrl.NPC_AI_GetWeaponInstruments ();

	}

	public void TEST(){
		Debug.Log ("TEST");

		Debug.Log (NPCController.character.AI.Agent.updateRotation);
		NPCController.character.MoveControl.UpdateCharacter ();
	}

	public void Panick_Order(){

		// Flips the controller's debugON flag and logs the new state.
		if (NPCController.debugON) {
			Debug.Log ("Debug OFF");
			NPCController.debugON = false;
		} else {
			Debug.Log ("Debug ON");
			NPCController.debugON = true;
		}
	}


	public void Order_FightingMode(){
		NPCController.taskManager.SetTask (AI_NPC_States.CurrentState, 3, forceTask);
	}

	public void Order_AI(){
		Debug.Log ("Order: Go walk");
		NPCController.taskManager.SetTask (AI_NPC_States.FreedomState, 1, forceTask);
	}

	public void Order_Folow(){
		NPCController.taskManager.SetTask (AI_NPC_States.CurrentState, 2, forceTask);
	}

	public void Order_Fear(){
		NPCController.fearHandler.dangerTF = dangerTF;
			Debug.Log ("Order:Fear on Lines");
			NPCController.taskManager.SetTask (AI_NPC_States.FearState, 1, forceTask);
	}
	 
	public void Order_Idle(){
		Debug.Log ("Order:Idle");
		NPCController.taskManager.SetTask (AI_NPC_States.FreedomState, 7, forceTask);
	}

	public void AddAgro(){
		NPCController.fightHandler.points.agroSomething = 25;
		NPCController.fightHandler.points.AddPoint(AI_NPC_AgroPoints.Agro_Something);
	}

	public void AddFear(){
		NPCController.fearHandler.points.fearSomething = fearPoint;
		NPCController.fearHandler.points.AddPoint(AI_NPC_FearPoints.Fear_Something, (AI_NPC_FearPoints)fearPoint);	
	}

	public void SubtractFear(){
		// Works the same as AddFear, except that fearSomething receives the negated amount.
		NPCController.fearHandler.points.fearSomething = -fearPoint;
		NPCController.fearHandler.points.AddPoint(AI_NPC_FearPoints.Fear_Something, (AI_NPC_FearPoints)fearPoint);	
	}

	public void Get_Damage(){
		NPCController.character.LifeControl.setDamage (damage, false);
	}

	public void Get_Damage_Dead(){
		// Applies a fixed 10000 damage and ignores the damage field.
		NPCController.character.LifeControl.setDamage (10000, false);
	}

	public void Attack_LookAt(){
		NPCController.simpleTaskHandler.lookTF = lookTF;
	}

	public void SimpleFight(){
		NPCController.taskManager.SetTask (AI_NPC_States.FightingState, 1, forceTask);
	}

	public void Exit_ToState(){
		NPCController.taskManager.SetTask (states, task, forceTask);

	}

	public void Exit_ToOwner(){
		// Unlike Exit_ToState, this leaves the state through ExitState and passes exitTypo as the
		// exit order.
		NPCController.taskManager.ExitState (states, task, exitTypo);
	}
}
