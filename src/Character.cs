/*
 * Keeps a character's layer, collider and rigidbody in step with its life and fall state, using
 * events from the move and life controls on its CharacterInfo. A fall moves the object to layer
 * 13, and getting up restores the layer saved in Awake. Death also makes the rigidbody kinematic
 * and turns off the collider, and Disable undoes all of this. Update keeps dead non-player
 * characters lying down, and TimeOut sends an NPC back to its task after random delays.
 */
using System.Collections;
using UnityEngine;

public class Character : MonoBehaviour
{
    private CharacterInfo cing;
    private int LayerSave;
    private int deadLayer = 13;
    private void Awake()
    {
        cing = GetComponent<CharacterInfo>();
        LayerSave = cing.GO.layer;
        cing.MoveControl.WasFall += OnFall;
        cing.MoveControl.BeginGetUp += OnGetUp;
    }

    private void Start()
    {
        cing.LifeControl.OnDeath += OnDeath;
        cing.LifeControl.OnResurrection += OnResurrection;
    }

    private void OnEnable() => OnGetUp();

    private void OnGetUp()
    {
        if (cing.GO.layer != LayerSave) cing.GO.layer = LayerSave;
    }

    private void OnFall() => cing.GO.layer = 13;

	public void TimeOut(VehicleInfo v)
	{
		// Waits 2 to 3 seconds. For a non-player character it then waits another 1 to 1.1 seconds
		// before re-registering the NPC and restoring its task.
		var timeToStandUp = Random.Range(2f, 3f);
		StartCoroutine(TimeOut(timeToStandUp, Random.Range(1f, 1.1f), v));
	}

	IEnumerator TimeOut(float timeToStandUp, float timeToGoInVehicle, VehicleInfo vehicle)
	{
		yield return new WaitForSeconds(timeToStandUp);
		if (cing.GO != Player.Info.GO)
		{
			yield return new WaitForSeconds(timeToGoInVehicle);
			if (cing.NPC_AI != null)
			{
				WalkerMetaController.I.AddPerson(cing.GO);
				cing.NPC_AI.lines.enabled = true;
				cing.NPC_AI.taskManager.SetTask(cing.NPC_AI.relevantState, cing.NPC_AI.relevantTaskName, cing.NPC_AI.relevantForce);
			}
		}
	}

	public void Disable(bool fallOnDie = true)
    {
        if (cing.GO == null) return;
        cing.GO.layer = LayerSave;
        cing.CLD.enabled = true;
        cing.CLD.isTrigger = false;
        cing.RB.isKinematic = false;
        cing.RB.velocity = Vector3.zero;
        cing.MoveControl.ResetCharacter();
        // Passing false skips the setCurrence call and only resets the physics and movement state.
        if (fallOnDie) cing.LifeControl.setCurrence(-1, -1);
    }

    public void Disable(Vector3 pos, Quaternion rot, bool fallOnDie = true)
    {
        Disable(fallOnDie);
        cing.TF.position = pos;
        cing.TF.rotation = rot;
    }

    private void OnCollisionEnter(Collision coll) { CollisionManager.CollisionsChar(cing, coll); }
    private void OnResurrection() { cing.MoveControl.Input.AutoGetUp = true; }

    private void Update()
    {
        if (Player.Info.GO == cing.GO)
        {
            return;
        }

        // A dead character that is not yet falling is put into a back fall with auto get-up off,
        // so it stays down. A living character that is not falling gets its saved layer back.
        if (!cing.LifeControl.isLived && !cing.MoveControl.IsFallState)
        {
            cing.MoveControl.SetFallState(CharacterFallState.FallBack);
            cing.MoveControl.Input.AutoGetUp = false;
        }

        if (!cing.MoveControl.IsFallState && cing.LifeControl.Lived)
        {
            OnGetUp();
        }
    }

    private void OnDeath(GameObject dermo)
    {
        if (cing.GetCarControl != null) cing.GetCarControl.AAAAAAAAAAAAAAAAif(MotoVisualRemove.Fall, false);
        dermo.layer = deadLayer;
        cing.RB.isKinematic = true;
        cing.CLD.enabled = false;
        // AutoGetUp stays off until OnResurrection sets it again.
        cing.MoveControl.Input.AutoGetUp = false;
        cing.MoveControl.SetFallState(CharacterFallState.FallBack);
    }

    private void OnDisable() { CancelInvoke(); }
}
