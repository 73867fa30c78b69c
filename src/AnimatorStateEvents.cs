/*
 * Forwards Animator state enter, update and exit callbacks to an AnimatorWrapper on the animated
 * object, passing Type, with each callback turned on by its own flag. The wrapper is looked up on
 * first use and then cached.
 */
using UnityEngine;

public class AnimatorStateEvents : StateMachineBehaviour
{
	public bool Start = false, Exit = false, End = false;
	public int Type = 0;
	public float NormalTime = 0;

	private bool flagEnd = false;
	
	private AnimatorWrapper tpc;
	
	protected virtual int LocalType { get { return Type; } }
	
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		flagEnd = false;

		// Clamps NormalTime into 0..1 and stores it back, so 1.5 becomes 1 and -0.2 becomes 0.
		NormalTime =  NormalTime < 0    ? 0 :
                                NormalTime > 1 ? 1 :
									NormalTime;
		
		#region OnStart
		if(Start) 
		{
			if (tpc == null)
			    tpc = animator.gameObject.GetComponent<AnimatorWrapper>();
			if (tpc != null)  
				tpc.On_Start(Type);
		}
		#endregion
	}
	
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// flagEnd lets the end event fire at most once per state entry. With NormalTime 0.8, it
		// fires on the first update where normalizedTime reaches 0.8, and on no later frame.
		if (End && !flagEnd && stateInfo.normalizedTime >= NormalTime)
		{
			flagEnd = true;
			if (tpc == null)
			    tpc = animator.gameObject.GetComponent<AnimatorWrapper>();
			if (tpc != null)  
				tpc.On_End(Type);
		}
	}
	
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		flagEnd = false;
		if(Exit)
		{
			if (tpc == null)
			    tpc = animator.gameObject.GetComponent<AnimatorWrapper>();
			if (tpc != null) 
				tpc.On_Exit(Type);
		}
	}
}
