/*
 * Transform lookup helpers. Find either defers to Unity's direct-child Transform.Find or, with
 * includeChildren, runs a recursive subtree search. FindBone first resolves a humanoid bone
 * through an Animator on the same object. FindNextGeneration tries a direct child and falls back
 * to a direct child of the Chest bone.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static Transform FindNextGeneration(this Transform t, string name)
    {
        Transform trans = t.Find(name);
        return trans == null ? t.FindBone(name, HumanBodyBones.Chest) : trans;
    }
    public static Transform FindBone(this Transform t, string name, HumanBodyBones boneType, bool includeChildren = false)
    {
        // Only an Animator on this very object is used; without one the result is null.
        Animator Animator = t.GetComponent<Animator>();
        if(Animator == null)
        {
            return null;
        }

        return FindInternal(Animator.GetBoneTransform(boneType), name, includeChildren);
    }
    public static Transform Find(this Transform t, string name, bool includeChildren = false)
    {
        return FindInternal(t, name, includeChildren);
    }
    private static Transform FindInternal(Transform t, string name, bool includeChildren)
    {
        if (t == null)
        {
            return null;
        }

        // The one-argument t.Find resolves to Unity's instance method, since instance methods win
        // over extensions, so this does not recurse back into the extension.
        return includeChildren ? FindByName(t, name) : t.Find(name);
    }
    /// <summary>
    /// Direct children are checked before any deeper level, so a shallow match wins. Subtrees are
    /// then searched from the last child to the first, and isChecked tells each caller that a match
    /// was found.
    /// </summary>
    private static Transform FindByName(Transform transform, string name, ref bool isChecked)
    {
        Transform result = transform.Find(name);
        isChecked = result != null;
        if (isChecked)
        {
            return result;
        }

        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            result = FindByName(transform.GetChild(i), name, ref isChecked);
            if (isChecked)
            {
                return result;
            }
        }

        return null;
    }
    public static Transform FindByName(this Transform transform, string name)
    {
        bool isChecked = false;
        return FindByName(transform, name, ref isChecked);
    }
}
