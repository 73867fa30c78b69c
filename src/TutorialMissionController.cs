/*
 * Runs the tutorial route as a chain of CheckPoints gathered under MissionInfoObject and ordered
 * by Index. Only activeCheckPoint is live; passing it raises index-specific events and activates
 * the next one. Index 6 warps the player and zed to WarpGO and swaps part1 for part2, while a
 * checkpoint of type END raises PlayerGoPickup and OnLevelEnd, which plays Cutscene3. When
 * Cutscene3 ends, CompleteTutorial runs one frame later, saves the Tutorial flag and loads scene
 * 2; SkipLevel does the same directly.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Linq;

public class TutorialMissionController : MonoBehaviour 
{
	public static TutorialMissionController Instance;

	public GameObject MissionInfoObject;
	public GameObject PlayerGO;
	public GameObject WarpGO;
	public GameObject ZedGO;
	public GameObject part1;
	public GameObject part2;

	public CheckPoint activeCheckPoint;
	public GUICheckPointFinder arrow;
	public CheckPointArrow arrow2;

	public static event System.Action PlayerGoPickup;

	public CutScene_1 DA_DETKA_ETO_KOSTIL_SHELL_PERVIY_CHAS_NOCHI;
	public CutScene_3 Cutscene3;

	CheckPoint[] checkPoints;
	int current;

	public event UnityAction  OnLevelEnd;
	public event UnityAction eDoor;
	public event UnityAction eDoor2;
	public event UnityAction Coridor;
	public event UnityAction ePart2;
	public event UnityAction eSkipLevel;

	void Awake()
	{
		if(Instance == null) 
		{
			// The first instance wins, yet every instance still hooks the checkpoints and
			// Cutscene3.
			Instance = this;
		}
		CheckpointInit ();
		OnLevelEnd += Cutscene3.Play;
		Cutscene3.OnEnd += Finish;

	}
	void CheckpointInit()
	{
		checkPoints = MissionInfoObject.GetComponentsInChildren<CheckPoint>(true);
		checkPoints = checkPoints.OrderBy(x=>x.Index).ToArray();
		for(var i = 0; i < checkPoints.Length; i++) 
		{
			// Every checkpoint reports into the same handler, which acts on activeCheckPoint
			// whichever one fired.
			checkPoints[i].OnChecked += ChechPointPassed;
			checkPoints[i].CheckReset();
		}
	}
	void ChechPointPassed(GameObject player)
	{
		// Needs activeCheckPoint to be set, by FirstCheckpoint or in the inspector, before any
		// checkpoint is passed.
		activeCheckPoint.isCompleted = true;
		CheckOnTraffic();
	}
	public void FirstCheckpoint()
	{
		activeCheckPoint = checkPoints[0];

		activeCheckPoint.SetActive();
		if(arrow2 != null) arrow2.AddTarget(activeCheckPoint.transform);
	}
	void NextCheckPoint()
	{
		// Pre-increment: current starts at 0, so the first advance after FirstCheckpoint selects
		// checkPoints[1].
		activeCheckPoint = checkPoints[++current];
		
		activeCheckPoint.SetActive();
		if(arrow2 != null) arrow2.AddTarget(activeCheckPoint.transform);
	}
	public void EnableArrow(bool val)
	{
		if(arrow2 == null) return;
		if(val) 
		{
			if(activeCheckPoint != null) arrow2.AddTarget(activeCheckPoint.transform);
		}
		else arrow2.Clear();
	}
	void CheckOnTraffic()
	{
		// These tests read the checkpoint's Index rather than its array position.
		if(activeCheckPoint.Index == 0 && eDoor != null)
		{
			eDoor();
		}
		if(activeCheckPoint.Index == 1 && eDoor2 != null) 
		{
			eDoor2();
		}
		if(activeCheckPoint.Index == 2 && Coridor != null)
		{
			Coridor();
		}
		if(activeCheckPoint.Index == 3) 
		{
			MissionsDialogs.ShowDialog(0, 4);
			FreeLookCam.I.LookAtDirection = TransEx.V3Back;
			FreeLookCam.I._SetState(CameraState.FixedDirection);
		}
		if(activeCheckPoint.Index == 6) 
		{
			ZedGO.SetActive(false);
			// Zed lands one unit to WarpGO's left, while the player takes WarpGO's exact pose.
			ZedGO.transform.position = WarpGO.transform.position - WarpGO.transform.right;
			ZedGO.transform.rotation = WarpGO.transform.rotation;
			PlayerGO.transform.position = WarpGO.transform.position;
			PlayerGO.transform.rotation = WarpGO.transform.rotation;
			part1.SetActive(false);
			part2.SetActive(true);
			if(ePart2 != null) ePart2();
		}
		if(activeCheckPoint.type != CheckPointType.END) 
		{
			NextCheckPoint();
		}
		else if(OnLevelEnd!=null) 
		{
			if(PlayerGoPickup!= null)
				PlayerGoPickup();
			OnLevelEnd();
		}
	}

    public event UnityAction ENDENDEND;
    void Finish()
	{
		StartCoroutine(RealStart());
	}
	IEnumerator RealStart()
	{
		// Defers CompleteTutorial by one frame after Cutscene3.OnEnd.
		yield return null;
		CompleteTutorial();
	}
	/// <summary>
	/// Loads scene 2 and, like CompleteTutorial, writes the "Tutorial" flag so the next start goes
	/// to the city.
	/// </summary>
	public void SkipLevel()
	{
		// Unlike CompleteTutorial, this raises eSkipLevel rather than ENDENDEND and leaves
		// StaticData.ChangeTutorialOnGame untouched.
		if (eSkipLevel != null) eSkipLevel();
		PlayerPrefs.SetInt("Tutorial", 1);
		StaticData.SavePD();
		GameObject Loader = (GameObject)GameObject.Instantiate(Resources.Load("UI/LoadingPanel", typeof(GameObject)));
		Loader.transform.SetParent(GameMenu.Instance.CanvasRoot, false);
		var a = SceneLoadAnalytics.SceneLoadAsync(2);
		Loader.GetComponent<UIPanelLoading>().StartLoading(a, true);
	}
	void CompleteTutorial()
	{
		if (ENDENDEND != null){
			// Raised before saving and loading, so AnalyticsTutorial.SwitchingToGame reports while
			// this scene is still loaded.
			ENDENDEND();
		}
		PlayerPrefs.SetInt("Tutorial", 1);
		StaticData.ChangeTutorialOnGame = true;
		StaticData.SavePD();
		GameObject Loader = (GameObject)GameObject.Instantiate(Resources.Load("UI/LoadingPanel", typeof(GameObject)));
		Loader.transform.SetParent(GameMenu.Instance.CanvasRoot, false);
		var a = SceneLoadAnalytics.SceneLoadAsync(2);
		Loader.GetComponent<UIPanelLoading>().StartLoading(a, true);
	}

	public void EditorPass()
	{
		// Skips the checkpoints and Cutscene3 and goes straight to the one-frame delay and
		// CompleteTutorial.
		Finish();
	}
}
