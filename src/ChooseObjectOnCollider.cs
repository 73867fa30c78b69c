/*
 * Editor helper run from the Choose context menu. It finds the Collider components under
 * TargetForFindChilds and moves each collider's transform under EndTarget, keeping its world pose.
 * Validate first checks both references and that at least one child exists.
 */
using UnityEngine;

public class ChooseObjectOnCollider : MonoBehaviour
{
    [Header("Нажми правую кнопку и тыкай Choose")]
    public Transform TargetForFindChilds;
    public Transform EndTarget;
    public bool IncludeInner = true;
    public bool IncludeInactive = true;

    [ContextMenu("Choose")]
    private void Choose()
    {
        if (!Validate())
            return;

        Collider[] colliders = TargetForFindChilds.GetChildren<Collider>(IncludeInactive, IncludeInner);
        for (int i = 0; i < colliders.Length; i++)
        {
            // A GameObject with several colliders appears more than once, and this check skips
            // reparenting it again.
            if (colliders[i].transform.parent != EndTarget)
                colliders[i].transform.SetParent(EndTarget, true);
        }
    }

    bool Validate()
    {
        if (EndTarget == null)
        {
            Debug.LogError("EndTarget is Null");
            return false;
        }

        if (TargetForFindChilds == null)
        {
            Debug.LogError("TargetForFindChilds is Null");
            return false;
        }

        if (TargetForFindChilds.childCount == 0)
        {
            Debug.LogError("TargetForFindChilds.childCount = 0");
            return false;
        }

        return true;
    }
}
