/*
 * Adds an empty child object under a humanoid bone of an Animator, and does nothing when the tag
 * is null or the rig lacks that bone.
 */
using UnityEngine;

public static class CreateObjectExtension
{
    public static void CreateUnrepeating(this Animator anim,string tag, HumanBodyBones targetBone, Vector3 size = default(Vector3), bool actFind = true)
    {
        if(tag == null)
        {
            return;
        }

        Transform Transform = anim.GetBoneTransform(targetBone);
        if (Transform == null)
        {
            return;
        }

        // Because of short-circuiting, actFind true skips the lookup and creates a child on every
        // call. Only actFind false lets an existing direct child named tag prevent creation.
        if (actFind || Transform.Find(tag, false) == null)
        {
            CreateChild(Transform, tag);
        }
    }

    public static void CreateChild(Transform parent, string name)
    {
        GameObject colliderObj = new GameObject(name) { };
        Transform objectTransform = colliderObj.transform;
        // World position is kept on parenting, then the local position is zeroed so the object
        // lands on the parent's pivot.
        objectTransform.SetParent(parent, true);
        objectTransform.localPosition = Vector3.zero;
    }
}
