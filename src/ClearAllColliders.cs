/*
 * Removes every Collider on TargetForFindChilds and all of its descendants from the "Clear"
 * context menu. It uses Destroy during play and DestroyImmediate in the editor, because Destroy is
 * not allowed outside play mode.
 */
using UnityEngine;

public class ClearAllColliders : MonoBehaviour{

    [Header("Нажми правую кнопку и тыкай Choose")]
    public Transform TargetForFindChilds;
    public bool IncludeInner = true;
    public bool IncludeInactive = true;

    [ContextMenu("Clear")]
    void ClearColliders()
    {
        if(!CheckValidating())
        return;

        // GetComponentsInChildren also returns colliders on the target itself, not only on its
        // children.
        Collider[] collidersToDestroy = TargetForFindChilds.GetComponentsInChildren<Collider>(IncludeInactive);
        if (Application.isPlaying)
        {
            for (int i = 0; i < collidersToDestroy.Length; i++)
            {
                Destroy(collidersToDestroy[i],0f);
            }
        }
        else
        {
            for (int i = 0; i < collidersToDestroy.Length; i++)
            {
                DestroyImmediate(collidersToDestroy[i]);
            }
        }
    }

    bool CheckValidating()
    {
        // A missing target, or one with no children, is refused with a logged error, so colliders
        // on a childless target are never removed.
        if(TargetForFindChilds == null)
        {
            Debug.LogError("TargetForFindChilds is Null");
            return false;
        }
        else if(TargetForFindChilds.childCount == 0)
        {
            Debug.LogError("TargetForFindChilds.childCount = 0");
            return false;
        }

        return true;
    }
}
