/*
 * Shows an integer on a label by counting toward each new value in steps instead of jumping to it.
 * Set picks a step size from the gap, and a coroutine adds that step once per Speed seconds. Both
 * share the current, target and step fields. Deactivation stops the count.
 */
using UnityEngine;
using System.Collections;

public class UILabelWithIncrementEffect : UILabel
{
	public bool UseEffect = true;
	[SerializeField] float speed = 0.1f;
	public float Speed {
		get { return speed; }
		set {
			speed = value;
			// The wait object is rebuilt here, so InitAwake must assign Speed for yi to exist.
			yi = new WaitForSeconds (speed);
		}
	}
	bool isEnd = true;
	int current,target,step;
	YieldInstruction yi;
	enum TypeStep {ONES = 1, DECIMAL = 10, HUNDREDS = 100, THOUSANDS = 1000, TENTHOUSANDS = 10000, ONEHUNDREDTHOUSAND = 100000, MILLIONS = 1000000}

	public override void Set (int value)
	{
		target = value;
		if(!UseEffect)
		{
			base.Set(target);
			return;
		}
		// The step is the largest listed power of ten that fits in the gap, and it only grows
		// while a count runs. isEnd lets just one coroutine start, and that coroutine reads the
		// new target on its next pass.
		var pastStep = CalculateStep(target - current);
		if (Mathf.Abs (pastStep) > Mathf.Abs (step))
			step = pastStep;
		if (isEnd) {
			if(step != 0 )	StartCoroutine(ChangeCash());
			else base.Set(target);
		}
	}
	protected override void InitAwake ()
	{
		base.InitAwake ();
		Speed = speed;
		Activity += (sender, args) => OnActive(args.Status);
	}

	void OnActive(int status){
		if (status == 1) {
		}
		else{
			// Resetting here after stopping the coroutine lets the next Set start a fresh count.
			step = 0;
			isEnd = true;
			StopAllCoroutines ();
		}
	}

	int CalculateStep(int value)
	{
		if (value < 0)
			value = -value; 
		if (value >= (int) TypeStep.MILLIONS)
			return (int) TypeStep.MILLIONS;
		else if (value >= (int) TypeStep.ONEHUNDREDTHOUSAND)
			return (int) TypeStep.ONEHUNDREDTHOUSAND;
		else if (value >= (int) TypeStep.THOUSANDS)
			return (int) TypeStep.THOUSANDS;
		else if (value >= (int) TypeStep.HUNDREDS)
			return (int) TypeStep.HUNDREDS;
		else if (value >= (int) TypeStep.DECIMAL)
			return (int) TypeStep.DECIMAL;
		else if (value >= (int) TypeStep.ONES)
			return (int) TypeStep.ONES;
		else
			return 0;

	}
	IEnumerator ChangeCash()
	{
		isEnd = false;
		// For example, with current 0 and target 2500, the step is 1000, so the label shows 1000
		// and then 2000. The next step would reach 3000, which passes 2500, so the loop ends and
		// 2500 is shown.
		while ( (step > 0 && current + step < target) || (step < 0 && current + step > target ) ) 
		{	
			current += step;

			art(current);

			yield return yi;
		}
		current = target;
		art(current);
		isEnd = true;
		step = 0;
	}
	void art(int value)
	{
		base.Set(value);
	}

}
