using UnityEngine;
using UnityEngine.Events;

public class HallwayMission : MonoBehaviour
{
	public NewCoverLine[] Lines;

	public CoverPoint StartPoint;

	public HintPanel SwipeHintPanel;

	public HallwayMissionState MissionState = HallwayMissionState.AVAILABLE;

	public CoverPoint CurrentCoverPoint;

	public CoverPoint PreviousCoverPoint;

	private int missionLevel = 1;

	private int currentLineIndex;

	public event UnityAction MissionCompleteEvent;

	private void Awake()
	{
		MissionState = HallwayMissionState.AVAILABLE;
	}

	public void ResetToStartPoint()
	{
		CurrentCoverPoint = StartPoint;
	}

	public CoverPoint GetStartPoint()
	{
		return StartPoint;
	}

	/// <summary>
	/// A return needs a stored previous point, and ReturnToPrevious clears it, so only one step
	/// back is possible.
	/// </summary>
	public bool CanReturn()
	{
		return (bool)CurrentCoverPoint && CurrentCoverPoint.CanReturnToParentNode && (bool)PreviousCoverPoint;
	}

	public bool CanMoveRight()
	{
		return (bool)CurrentCoverPoint && CurrentCoverPoint.RightNode != null && CurrentCoverPoint.RightNode.IsFreePoint;
	}

	public bool CanMoveLeft()
	{
		return (bool)CurrentCoverPoint && CurrentCoverPoint.LeftNode != null && CurrentCoverPoint.LeftNode.IsFreePoint;
	}

	public void MoveLeft()
	{
		PreviousCoverPoint = CurrentCoverPoint;
		CurrentCoverPoint = CurrentCoverPoint.LeftNode;
	}

	public void MoveRight()
	{
		PreviousCoverPoint = CurrentCoverPoint;
		CurrentCoverPoint = CurrentCoverPoint.RightNode;
	}

	public void ReturnToPrevious()
	{
		CurrentCoverPoint = PreviousCoverPoint;
		PreviousCoverPoint = null;
	}

	private void OnEnemyDeath()
	{
	}

	public void StartMission()
	{
		missionLevel = 3;
		for (int i = 0; i < Lines.Length; i++)
		{
			EnemyHallway[] enemiesInLine = Lines[i].EnemiesInLine;
			foreach (EnemyHallway enemyHallway in enemiesInLine)
			{
				if ((bool)enemyHallway)
				{
					enemyHallway.selfHealther.HP = 100;
					enemyHallway.selfHealther.isLived = true;
					enemyHallway.gameObject.SetActive(true);
					if ((bool)enemyHallway.positionPointTemp)
					{
						enemyHallway.OnDeath += OnEnemyDeath;
					}
				}
			}
			CoverPoint[] linePoints = Lines[i].LinePoints;
			foreach (CoverPoint coverPoint in linePoints)
			{
				if ((bool)coverPoint)
				{
					coverPoint.PointFreeEvent += OnPointFree;
				}
			}
			// Each line is cleared before this handler subscribes to its free event.
			Lines[i].ClearLine();
			Lines[i].LineIsFree += OnLineFree;
		}
		currentLineIndex = 0;
		Lines[currentLineIndex].ActivateLine(true);
		MissionState = HallwayMissionState.PROCESS;
	}

	public void ClearMission()
	{
		for (int i = 0; i < Lines.Length; i++)
		{
			EnemyHallway[] enemiesInLine = Lines[i].EnemiesInLine;
			foreach (EnemyHallway enemyHallway in enemiesInLine)
			{
				if ((bool)enemyHallway)
				{
					enemyHallway.OnDeath -= OnEnemyDeath;
					enemyHallway.DisableEnemy();
					if ((bool)enemyHallway.positionPointTemp)
					{
						enemyHallway.positionPointTemp.DeactivateHightLightEffect();
					}
				}
			}
			CoverPoint[] linePoints = Lines[i].LinePoints;
			foreach (CoverPoint coverPoint in linePoints)
			{
				if ((bool)coverPoint)
				{
					coverPoint.PointFreeEvent -= OnPointFree;
					coverPoint.PointFreeEvent -= OnEnemyDeath;
					coverPoint.DeactivateHightLightEffect();
				}
			}
			Lines[i].LineIsFree -= OnLineFree;
		}
	}

	private void OnLineFree()
	{
		Lines[currentLineIndex].LineIsFree -= OnLineFree;
		do
		{
			currentLineIndex++;
		}
		while (currentLineIndex < Lines.Length - 1 && Lines[currentLineIndex].isFreeLine);
		if (currentLineIndex >= Lines.Length)
		{
			FinishMission();
			MissionState = HallwayMissionState.COMPLETE;
			if (this.MissionCompleteEvent != null)
			{
				this.MissionCompleteEvent();
			}
		}
		else
		{
			Lines[currentLineIndex].ActivateLine(false);
		}
	}

	private void OnPointFree()
	{
		// On the last line there is no next line to wake.
		if (currentLineIndex >= Lines.Length - 1)
		{
			return;
		}
		EnemyHallway[] enemiesInLine = Lines[currentLineIndex + 1].EnemiesInLine;
		foreach (EnemyHallway enemyHallway in enemiesInLine)
		{
			// This check requires CurrentCoverPoint to be non-null. Only living enemies whose
			// point is directly left or right of the player are activated.
			if ((bool)enemyHallway && !enemyHallway.IsDead() && !(enemyHallway.positionPointTemp == null) && (enemyHallway.positionPointTemp == CurrentCoverPoint.LeftNode || enemyHallway.positionPointTemp == CurrentCoverPoint.RightNode))
			{
				enemyHallway.SetActive();
			}
		}
	}

	public void FinishMission()
	{
		// Clearing deactivates every enemy and removes all the mission's subscriptions.
		ClearMission();
	}
}
