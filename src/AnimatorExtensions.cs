/*
 * Extension methods for humanoid Animators. They find or create a named child under a bone from
 * GetBoneTransform, and check whether the controller declares a parameter, matched by name or by
 * name hash. The bone-based methods return null when the rig has no transform for that bone.
 */
using UnityEngine;

public static class AnimatorExtensions
{
    public static Transform FindBone(this Animator animator, string name, HumanBodyBones boneType, bool includeChildren = false)
    {
        Transform bone = animator.GetBoneTransform(boneType);
        if(bone == null)
        {
            return null;
        }

        // With two arguments this call binds to the TransformExtensions.Find extension:
        // includeChildren false searches direct children only, and true searches the whole
        // subtree.
        return bone.Find(name, includeChildren);
    }
    /// <summary>
    /// Gives the bone a child of that name, once, and returns it; null when the rig lacks the bone.
    /// </summary>
    public static Transform AddBone(this Animator animator, string name, HumanBodyBones boneType)
    {
        Transform bone = animator.GetBoneTransform(boneType);
        if (bone == null)
        {
            return null;
        }

        Transform child = bone.Find(name);
        if (child == null)
        {
            child = new GameObject(name).transform;
            // A new GameObject starts at the world origin with no rotation; parenting with
            // worldPositionStays false keeps those as local values, so the child sits exactly on
            // the bone's pivot.
            child.SetParent(bone, false);
        }
        return child;
    }
    public static bool ContainsParam(this Animator _Anim, string _ParamName)
    {
        // Linear scan: the first parameter whose name matches exactly returns true, and a
        // controller with no parameters gives false.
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
