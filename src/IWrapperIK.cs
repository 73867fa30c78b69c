/*
 * IK wrapper contract: register Animators, run IKUpdate, reset, and report end of movement and
 * update type.
 */
using UnityEngine;

public interface IWrapperIK
{
	bool IsEndMove { get; }

	TypeUpdate GetTypeUpdate { get; }

	void AddIKElement(Animator animator);

	void IKUpdate();

	void Reset();
}
