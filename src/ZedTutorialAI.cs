/*
 * Walks a tutorial enemy along waypoints using ImprovedAICharacterControl, and both reaching a
 * target and combat ending go through ChangeTarget. Reaching a waypoint that has a CoverPoint puts
 * it into cover with a kinematic body, and OnCombatStart makes it attackable. The next
 * ChangeTarget marks it reloaded and moves it on, and after the last waypoint the component
 * disables itself. While attackable and not reloaded, Update toggles the "fire" animator flag on
 * random timers and turns toward the target.
 */
using UnityEngine;

[RequireComponent(typeof(ImprovedAICharacterControl))]
public class ZedTutorialAI : CheatKostilForAnimatorLoop {
	
	public GameObject[] waypoints;  
	public Transform target;
	
	private bool seted_to_cover = false;
	private bool attackable = false;
	private bool reloaded = false;
	
	private int waypoint_id = 0;
	public TutorialCoverSystem tutorCoverCombat;
	private float _facilitator;
	
	private float zedshootTimer;
	
	private ImprovedAICharacterControl improveAIControl;
	private Animator anim;

	public Gunfire shootModule;
	public AudioSource shotSound;
	public float gunCD = 0.3333f;

	void Awake()
	{
		improveAIControl = GetComponent<ImprovedAICharacterControl>();	
	}
	
	void Start () {
		anim = GetComponent<Animator>();
		
		// Movement starts at the first waypoint, so waypoints must not be empty.
		improveAIControl.SetTarget(waypoints[waypoint_id].transform);
	}

	void OnEnable()
	{
		Healther HP = GetComponent<Healther>();
		
		if(HP != null)
		{
			HP.setCurrence((-1), (-1));
		}
		
		// Subscriptions here are paired with removals in OnDisable, including the one triggered by
		// disabling after the last waypoint.
		improveAIControl.WasReachedTarget+=ChangeTarget;
		
		tutorCoverCombat.OnCombatStart+= AttackCommand;
		tutorCoverCombat.OnCombatEnd += ChangeTarget;
	}
	
	void OnDisable()
	{
		improveAIControl.WasReachedTarget-=ChangeTarget;
		
		tutorCoverCombat.OnCombatStart-= AttackCommand;
		tutorCoverCombat.OnCombatEnd-= ChangeTarget;
	}
	
	void Update () {
		if(!attackable)
		{
			shootModule.gameObject.SetActive(false);
		}
		else
		{
			shootModule.gameObject.SetActive(true);
		}
		//Cover Combat		
		if(attackable && !reloaded)
		{
			if(_facilitator <= 0 && anim.GetBool("fire") == false )
			{
				// The integer overload excludes the maximum, so a firing burst lasts 2 or 3
				// seconds and a pause lasts 5 to 7 seconds.
				_facilitator = UnityEngine.Random.Range(2,4);
				anim.SetBool("fire", true);
				
			}
			else if (_facilitator <= 0 && anim.GetBool("fire") == true )
			{
				_facilitator = UnityEngine.Random.Range(5,8);
				anim.SetBool("fire", false);		
				// Ending a burst refills the clip.
				shootModule.currentAmmo = shootModule.clipSize;
			}
			else
			{
				_facilitator -= TimeManager.TimeDeltaTime;
				
				if(anim.GetCurrentAnimatorStateInfo(0).IsName("Pers_right_fire_m4") || anim.GetCurrentAnimatorStateInfo(0).IsName("Default Take"))
				{
					// The shot timer restarts only while the gun's right axis points within 10
					// degrees of the target.
					if(zedshootTimer <= 0 && Vector3.Angle(target.position - transform.position, shootModule.transform.right) < 10)
					{
						zedshootTimer = gunCD;
					}
				}
			}
			
			if(anim.GetBool("fire"))
			{		
				transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.LookRotation(target.position - transform.position), Time.deltaTime*4f);
			}
			
			zedshootTimer -= TimeManager.TimeDeltaTime;
		}
	}	
	void NextWayPoint()
	{
		waypoint_id++;
		
		if(waypoint_id <= waypoints.Length - 1)
		{
			improveAIControl.SetTarget(waypoints[waypoint_id].transform);
		}
		else
		{
			enabled = false;
		}
	}
	void ChangeTarget()
	{
		if(!seted_to_cover)
		{
			if(waypoints[waypoint_id].GetComponent<CoverPoint>() != null)
			{
				seted_to_cover = true;
				anim.SetBool("CoverR", true);
				this.GetComponent<Rigidbody>().isKinematic = true;
			}
		}
		else if(seted_to_cover && !reloaded)
		{
			reloaded = true;
			anim.SetBool("fire", false);
			anim.SetBool("CoverR", false);
			NextWayPoint();
		}
		else if(reloaded)
		{
			shootModule.gameObject.SetActive(false);
			NextWayPoint();
		}
	}
	void AttackCommand()
	{
		GetComponent<Rigidbody>().isKinematic = false;
		
		attackable = true;
	}
	public void FireCycle()
	{	
		if(anim == null || shootModule == null) 
		{
			return ;
		}
		
		if(anim.GetBool("CoverL"))
		{
			shootModule.ShootFromOutSource(1);
		}
		else
		{
			shootModule.ShootFromOutSource(2);
		}
	}
}
