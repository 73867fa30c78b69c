using UnityEngine;

public static class AnimatorExtensions
{
    /// <summary>
    /// Returns null when the rig has no transform for boneType. includeChildren searches the whole
    /// subtree, not only direct children.
    /// </summary>
    public static Transform FindBone(this Animator animator, string name, HumanBodyBones boneType, bool includeChildren = false)
    {
        Transform bone = animator.GetBoneTransform(boneType);
        if(bone == null)
        {
            return null;
        }

        return bone.Find(name, includeChildren);
    }
    /// <summary>
    /// Name match is exact and case-sensitive.
    /// </summary>
    public static bool ContainsParam(this Animator _Anim, string _ParamName)
    {
        AnimatorControllerParameter[] parameters = _Anim.parameters;
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i].name == _ParamName)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Matches nameHash values such as those from Animator.StringToHash.
    /// </summary>
    public static bool ContainsParam(this Animator _Anim, int hash)
    {
        AnimatorControllerParameter[] parameters = _Anim.parameters;
        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i].nameHash == hash)
            {
                return true;
            }
        }

        return false;
    }
}
