using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the parts of the tutorial mission (Tasks, each an ITask of this class) one after another
/// and keeps what they hand on to each other in Global. A failed part starts the scene again.
/// </summary>
public class MissionTutorialMain : MonoBehaviour, ITaskProgress<MissionTutorialMain>
{
	[System.Serializable]
	public class GlobalData
	{
		public CarInfo PlayerCar;
		public GameObject Crane;
		public GameObject Container;
		public Transform[] ContainerDoors;
		public int CraneID;
	}

	public GlobalData Global = new GlobalData();

	public MonoBehaviour[] Tasks;

	int current;

	ITask<MissionTutorialMain> Current
	{
		get { return (ITask<MissionTutorialMain>)Tasks[current]; }
	}

	void Start()
	{
		if (Tasks.Length > 0)
			Current.TaskStart(this);
	}

	public void TaskComplete()
	{
		Current.TaskRelease();
		if (++current < Tasks.Length)
			Current.TaskStart(this);
	}

	public void TaskFail()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}
}
