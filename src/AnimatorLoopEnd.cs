/*
 * Counterpart of AnimatorLoopBegin: when the attached state exits, calls SetFrame on
 * CheatKostilForAnimatorLoop, if present.
 */
using UnityEngine;

public class AnimatorLoopEnd : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CheatKostilForAnimatorLoop ck = animator.GetComponent<CheatKostilForAnimatorLoop>();
        if (ck != null) ck.SetFrame();
    }
}
