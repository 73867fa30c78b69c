/*
 * Drives the tutorial's opening cutscene through public steps that move the Node characters
 * between their Pos transforms, swap prop sets, open a door, show dialogs and trigger kills. The
 * static Begin event fires one frame after Start, and End fires when AeFireEnd hands control back
 * to the playable tutorial. Sumki and Sumki2 are alternate bag sets: Sumki is shown outside the
 * money scene and Sumki2 during it, so each step that changes the scene toggles both. TvNoise's
 * NotSupport event swaps the noise effect for SpriteForNotSupport once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrilaVan;
using UnityEngine;

public class TutCutscene1 : MonoBehaviour {
    [SerializeField]
    private GameObject M16;

    [SerializeField]
    private Transform door;

    public Transform lookAtTarget;

    /// <summary>
    /// Needs at least three entries: 0 is the closed pose set in Start, 1 the start of the opening
    /// swing, and 2 the open pose that OpenDoorRoutine eases toward.
    /// </summary>
    [SerializeField]
    private Transform[] doorPositions;

    [SerializeField]
    private Rigidbody RigCamera;

    [SerializeField]
    private Transform UnitLook;
    
    public GameObject Boom;
    public AudioSource BoomAS;

    public float SpeedDoor = 5f;

    public static event System.Action Begin;
    public static event System.Action End;

    [System.Serializable]
    public class Node {
        public CharacterInfo Char;
        public IBotMission AI;
        public Transform[] Pos;
    }

    /// <summary>
    /// The steps index the Pos arrays as follows: player uses 1 and 2, zed uses 0 and 1, unit and
    /// cop use 0.
    /// </summary>
    public Node zed, player,unit, cop;

    public AudioSource Sirena;

    public GameObject Cracks;

    public SpriteRenderer SpriteForNotSupport;

    public TV_NOISE TvNoise;

    public AnimationClip Clip;

    public RuntimeAnimatorController Anim;

    public RuntimeAnimatorController MoneyAnim;

    public GameObject[] Sumki;
    public GameObject[] Sumki2;

    public GameObject FullDeactive;

    public GameObject OldPlayer, OldZed;

    public GameObject Blocker;

    public GameObject CheckPoints;

    /// <summary>
    /// Set by Kill, never cleared in this class, and read through IsFire.
    /// </summary>
    bool isFire;

    private void Awake()
    {
        TvNoise.NotSupport += P1;

        AudioController.StopSound(BoomAS, false);
    }

    private void OnDestroy()
    {
        TvNoise.NotSupport -= P1;

        AudioController.StopSound(BoomAS);
    }

    private void P1()
    {
        // Detaches first so the fallback sprite is applied only once.
        TvNoise.NotSupport -= P1;
        SpriteForNotSupport.enabled = true;
        TvNoise.enabled = false;

    }

    /// <summary>
    /// Set once by WaitToZedRun and WaitToPlayerRun and read through NeedRunZed and NeedRunPlayer;
    /// nothing in this class resets them.
    /// </summary>
    bool waitZedForRun, waitPlayerForRun;

    IEnumerator InvokeBeginRoutine()
    {
        // Waiting one frame means objects that subscribe to Begin in their own Start are already
        // attached when it fires.
        yield return null;
        if (Begin != null) Begin();
    }

    void Start()
    {
        StartCoroutine(InvokeBeginRoutine());
        door.rotation = doorPositions[0].rotation;
        Sumki2[0].SetActive(false);
        Sumki2[1].SetActive(false);

        Sumki[0].SetActive(true);
        Sumki[1].SetActive(true);

        M16.SetActive(false);

        OldPlayer.SetActive(false);

    }

    public void Explosion()
    {
        Boom.SetActive(true);
    }

    public void EnableTvNoise()
    {
        TvNoise.enabled = true;
    }

    IEnumerator OpenDoorRoutine()
    {
        door.rotation = doorPositions[1].rotation;
        // Each frame the door moves SpeedDoor * deltaTime of the remaining way, so it slows as it
        // nears the target; once within 0.1 degrees it snaps to the open pose. With SpeedDoor 5 at
        // 60 fps, each frame covers about 8% of the remaining angle.
        while ((door.eulerAngles - doorPositions[2].eulerAngles).magnitude > 0.1f)
        {
            yield return null;
            door.rotation = Quaternion.Lerp(door.rotation, doorPositions[2].rotation, SpeedDoor * Time.deltaTime);
        }
        door.rotation = doorPositions[2].rotation;
    }

    public void OpenDoor()
    {
        ShowDialog(0);
        StartCoroutine(OpenDoorRoutine());
        TvNoise.enabled = false;
        SpriteForNotSupport.enabled = false;
        AudioController.StopSound(Sirena,false);
        Sirena.enabled = true;
        Cracks.SetActive(true);
    }

    public void Part2()
    {
        StartCoroutine(Part2IE());
    }

    IEnumerator Part2IE()
    {
        // The characters appear half a second apart: player, then zed, then unit.
        player.Char.gameObject.SetActive(true);
        player.AI.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        zed.Char.gameObject.SetActive(true);
        zed.AI.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        unit.Char.gameObject.SetActive(true);
        unit.AI.gameObject.SetActive(true);
    }

    void Idle(Node node, Transform t)
    {
        
        // Only the yaw of the look rotation is kept, so the character turns toward t without
        // tilting; t also becomes its combat target.
        Quaternion rot = Quaternion.LookRotation(t.position - node.Char.TF.position);
        node.Char.TF.rotation = Quaternion.Euler(new Vector3(0, rot.eulerAngles.y, 0));
        node.Char.CombatControl.Target = t;
    }

    public void MoneyBegins()
    {
        Sumki[0].SetActive(false);
        Sumki[1].SetActive(false);

        Sumki2[0].SetActive(true);
        Sumki2[1].SetActive(true);
        M16.SetActive(true);

        player.Char.TF.position = player.Pos[1].position;
        player.Char.TF.rotation = player.Pos[1].rotation;
        // Player rotation input is disabled and all three AIs are stopped, so the placed poses
        // hold during the money scene.
        player.Char.MoveControl.Input.DisableRotation = true;
        player.Char.AI.Stop();


        unit.Char.TF.position = unit.Pos[0].position;
        unit.Char.TF.rotation = unit.Pos[0].rotation;
        unit.Char.AI.Stop();

        zed.Char.TF.position = zed.Pos[0].position;
        zed.Char.TF.rotation = zed.Pos[0].rotation;
        zed.Char.AI.Stop();

        player.Char.Anim.runtimeAnimatorController = MoneyAnim;
        
    }

    public void AddCop()
    {
        cop.Char.gameObject.SetActive(true);
        cop.AI.gameObject.SetActive(true);
    }

    public void CopBegin()
    {
        cop.Char.TF.position = cop.Pos[0].position;
        cop.Char.AI.Stop();
        cop.Char.TF.rotation = cop.Pos[0].rotation;

        // The unit turns to face the cop as it arrives.
        Idle(unit, cop.Char.transform);
    }

    public void Kill()
    {
        unit.Char.LifeControl.Immortal = false;
        // Immortal is cleared before the 10000-point hit; the cop then turns to aim at zed, and
        // IsFire starts returning true.
        unit.Char.LifeControl.SetDamage(10000, true, null, null);
        Idle(cop, zed.Char.transform);
        isFire = true;
    }

    public void Kill2()
    {
        cop.Char.LifeControl.Immortal = false;
        cop.Char.LifeControl.SetDamage(10000, true, null, null);
        ShowDialog(2);
    }

    public void isKinematic()
    {
        // The player object is deactivated around the swap to the Anim controller, then the camera
        // is locked onto the player's transform.
        player.Char.GO.SetActive(false);
        player.Char.Anim.runtimeAnimatorController = Anim;
        player.Char.GO.SetActive(true);
        FreeLookCam.I.MakeOverrideTarget(player.Char.TF);
    }

    public bool IsFire()
    {
        return isFire;
    }

    public void StartPart2() {

        // Clears the camera override set by isKinematic and returns the bag sets to their
        // non-money state.
        FreeLookCam.I.MakeOverrideTarget(null);

        Sumki[0].SetActive(true);
        Sumki[1].SetActive(true);

        Sumki2[0].SetActive(false);
        Sumki2[1].SetActive(false);

        player.Char.TF.position = player.Pos[2].position;
        player.Char.TF.rotation = player.Pos[2].rotation;
        
        zed.Char.TF.position = zed.Pos[1].position;
        zed.Char.TF.rotation = zed.Pos[1].rotation;

        DialogViewer.I.OnDialogWasShown += WaitToRun;

        ShowDialog(2);
    }

    private void WaitToRun()
    {
    }


    private void UnSubscribe()
    {
        DialogViewer.I.OnDialogWasShown -= WaitToRun;
    }

    public bool NeedRunZed()
    {
        return waitZedForRun;
    }

    public bool NeedRunPlayer()
    {
        return waitPlayerForRun;
    }

    public void WaitToZedRun()
    {
        waitZedForRun = true;
    }

    public void WaitToPlayerRun()
    {
        waitPlayerForRun = true;
    }

    public GameObject Rec;

    public GameObject[] GameObjectForActiveBetweenParts;

    public void AeFireEnd()
    {
        ShowDialog(3);
        FullDeactive.SetActive(false);

        OldPlayer.SetActive(true);
        // After FullDeactive is hidden, OldPlayer and OldZed take over at the exact spots where
        // the cutscene player and zed stand.
        OldPlayer.transform.position = player.Char.TF.position;
        OldPlayer.transform.rotation = player.Char.TF.rotation;

        OldZed.SetActive(true);
        OldZed.transform.position = zed.Char.TF.position;
        OldZed.transform.rotation = zed.Char.TF.rotation;
        OldZed.GetComponent<ZedTutorialAI>().enabled = true;
        
        Sumki[0].SetActive(true);
        Sumki[1].SetActive(true);

        Sumki2[0].SetActive(false);
        Sumki2[1].SetActive(false);

        M16.SetActive(false);


        // Null entries are skipped, so empty inspector slots don't throw.
        for(int i=0;i<GameObjectForActiveBetweenParts.Length;i++)
            if(GameObjectForActiveBetweenParts[i]!=null)
                GameObjectForActiveBetweenParts[i].SetActive(true);

        TutorialHandler.I.enabled = true;

        Rec.SetActive(false);

        Player.CurrentObjectPlayerControl = Player.Info.TF;
        // ONRUN runs once, when the look tutorial completes, to reassign player control and
        // initialise touches.
        TutorialHandler.I.OnLooktutorialComplete += ONRUN;

        // End is raised last, after all handover state is in place.
        if (End != null) End();
    }

    void ONRUN()
    {
        TutorialHandler.I.OnLooktutorialComplete -= ONRUN;

        Player.CurrentObjectPlayerControl = Player.Info.TF;

        PlayerController.I.TryInitTouches();
    }

    private void ShowDialog(int dialogIndex)
    {
        // Every dialog passes 0 as the first argument; only the index varies (0, 2 and 3 in this
        // class).
        MissionsDialogs.ShowDialog(0, dialogIndex, null, false);
    }
}
