/*
 * Editor helper run from the Choose context menu. It takes the transforms under
 * TargetForFindChilds whose positions fall inside the Collider's bounds and reparents them to
 * Parent. Validate runs first and stops on any missing or conflicting reference. If
 * AverageParentPositionOfChilds is set, Parent is first moved to the mean position of the chosen
 * transforms.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChooseObjectOnBounds : MonoBehaviour
{
    [Header("Нажми правую кнопку и тыкай Choose")]
    public BoxCollider Collider;

    public Transform Parent;
    public Transform TargetForFindChilds;
    public bool IncludeInner = true;
    public bool IncludeInactive = true;
    public bool AverageParentPositionOfChilds = true;

    /// <summary>
    /// Each failed check logs one error and returns false. Parent may not lie inside
    /// TargetForFindChilds, because it could then be collected and reparented onto itself.
    /// </summary>
    bool Validate()
    {
        if (Collider == null)
        {
            Debug.LogError("Collider is Null");
            return false;
        }

        if (Parent == null)
        {
            Debug.LogError("Parent is Null");
            return false;
        }

        if (TargetForFindChilds == null)
        {
            Debug.LogError("TargetForFindChilds is Null");
            return false;
        }

        if (Parent == TargetForFindChilds)
        {
            Debug.LogError("Parent == TargetForFindChilds");
            return false;
        }

        if (TargetForFindChilds.childCount == 0)
        {
            Debug.LogError("TargetForFindChilds.childCount = 0");
            return false;
        }

        if (Parent.IsChildOf(TargetForFindChilds))
        {
            Debug.LogError("Parent - child of TargetForFindChilds");
            return false;
        }

        return true;
    }

    private Transform[] CollectChildren()
    {
        if (IncludeInner)
            return TargetForFindChilds.GetComponentsInChildren<Transform>(IncludeInactive);

        List<Transform> children = new List<Transform>(TargetForFindChilds.childCount);

        for (int i = 0; i < TargetForFindChilds.childCount; i++)
        {
            Transform child = TargetForFindChilds.GetChild(i);
            if (IncludeInactive == false && child.gameObject.activeSelf == false)
                continue;
            children.Add(child);
        }

        return children.ToArray();
    }

    /// <summary>
    /// Averages world positions: for children at (0,0,0) and (2,0,4), Parent moves to (1,0,2). An
    /// empty list leaves Parent where it is and avoids dividing by zero.
    /// </summary>
    private void MoveParentToCenter(List<Transform> children)
    {
        Vector3 sum = Vector3.zero;
        for (int i = 0; i < children.Count; i++)
        {
            sum += children[i].position;
        }

        if (children.Count > 0)
            Parent.position = sum / children.Count;
    }

    [ContextMenu("Choose")]
    private void Choose()
    {
        if (!Validate())
            return;

        // Collider.bounds is a world-space, axis-aligned box, so a rotated collider is tested as
        // the larger box that encloses it.
        Bounds bounds = Collider.bounds;
        Transform[] children = TargetForFindChilds.GetChildren<Transform>(IncludeInactive, IncludeInner);
        List<Transform> needChild = new List<Transform>(children.Length);
        for (int i = 0; i < children.Length; i++)
        {
            if (bounds.Contains(children[i].position))
                needChild.Add(children[i]);
        }

        // Parent is moved before the reparenting, since moving it afterwards would drag the
        // attached children with it. SetParent with true keeps their world positions.
        if (AverageParentPositionOfChilds)
            MoveParentToCenter(needChild);

        for (int i = 0; i < needChild.Count; i++)
        {
            needChild[i].SetParent(Parent, true);
        }
    }
}
