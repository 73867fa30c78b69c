using UnityEngine;

/// <summary>
/// Implementation custom update system.
/// 
/// Important!
/// This is the primary set to do a ManagerHits and ManagerProjectile.
/// Manager hits updating earlier manager projectile.
/// </summary>
public class ManagerBindHitsAndProjectiles : MonoBehaviour, IMyManager
{
	[SerializeField]
	private PriorityInfo Info;
	[SerializeField] 
	private ManagerHits hits;
	[SerializeField]
	private ManagerProjectile projectiles;

	public int Priority
	{
		get { return this.Info.Priority; }
	}

	public bool IsUsed
	{
		get { return this.Info.Use; }
	}

	public void ManagedUpdate()
	{
		// Fixed order: projectile PreUpdate, then hits, then projectile ManagedUpdate, so hits
		// always update before the projectile manager's ManagedUpdate.
		this.projectiles.PreUpdate();
		this.hits.ManagedUpdate();
		this.projectiles.ManagedUpdate();
	}
}


/// <summary>
/// Custom update control class.
/// </summary>
public class ManagerControlOrder : MonoBehaviour
{
	#region Private MyCustomManagerData
	private class MyCustomManagerData
	{
		public int Priority;
		public IMyManager Manager; 

		public MyCustomManagerData(IMyManager manager)
		{
			this.Manager = manager;
			// Priority is copied once here, so later changes to a manager's Priority do not affect
			// the sort.
			this.Priority = manager.Priority;
		}

		public void Update()
		{
			// IsUsed is checked every frame, so a manager can be paused without being removed.
			if (this.Manager.IsUsed)
			{
				this.Manager.ManagedUpdate();
			}
		}
	}
	#endregion

	private MyCustomManagerData[] managers;
	[SerializeField]
	private bool IncludeInactive;

	public bool LateUpd = true;

	#region Private MyManagerComparer
	private class MyManagerComparer : System.Collections.Generic.IComparer<MyCustomManagerData>
	{
		public int Compare(MyCustomManagerData x, MyCustomManagerData y)
		{
			// Ascending order, so lower Priority values run first. The sort is not stable, so
			// equal priorities have no guaranteed order.
			return x.Priority - y.Priority;
		}
	}
	#endregion

	#region Unity
	private void Awake()
	{
		// Managers are collected only once, from this object and its children; ones added later
		// never run.
		IMyManager[] itemsN = this.GetComponentsInChildren<IMyManager>(this.IncludeInactive);
		this.managers = new MyCustomManagerData[itemsN.Length];
		int count = itemsN.Length;
		//Fitting of priorities.
		for (int i = 0; i < count; i++)
		{
			this.managers[i] = new MyCustomManagerData(itemsN[i]);
		}

		//The sorting of priorities.
		System.Array.Sort<MyCustomManagerData>(this.managers, new MyManagerComparer());
	}

	private void Update()
	{
		// Exactly one of Update or LateUpdate runs the managers each frame, chosen by LateUpd.
		if (this.LateUpd)
		{
			return;
		}

		int countM = this.managers.Length;
		for (int i = 0; i < countM; i++)
		{
			this.managers[i].Update();
		}
	}

	private void LateUpdate()
	{
		if (!this.LateUpd)
		{
			return;
		}

		int countM = this.managers.Length;
		for (int i = 0; i < countM; i++)
		{
			this.managers[i].Update();
		}
	}
	#endregion
}
