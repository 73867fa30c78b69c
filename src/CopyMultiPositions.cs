/*
 * Moves each child of Target to the world position of the child of Object with the same index,
 * from the "Set" context menu. With SaveLocalPositionsForSecondChilds set, each grandchild is put
 * back at its earlier world position, so only the child itself moves. "TargetSort" reverses
 * Target's child order, which changes which children are paired by index.
 */
using UnityEngine;

using System.Collections.Generic;

public class CopyMultiPositions : MonoBehaviour
{

    [Header("У кого менять")] public Transform Target;
    [Header("С кого брать")] public Transform Object;
    [Header("Не двигает внуков(Сохранение текущей позиции)")] public bool SaveLocalPositionsForSecondChilds = true;

    [ContextMenu("TargetSort")]
    void ReverseTargetChildren()
    {
        List<Transform> trs = new List<Transform>(Target.childCount);
        for (int i = 0; i < Target.childCount; i++)
        {
            trs.Add(Target.GetChild(i));
        }

        // SetParent appends at the end, so re-parenting from last to first reverses the order; for
        // example A,B,C becomes C,B,A.
        Target.DetachChildren();

        for (int i = trs.Count - 1; i >= 0; i--)
        {
            trs[i].SetParent(Target);
        }
    }

    [ContextMenu("Set")]
    void SetPositions()
    {
        if (Target == null || Object == null)
            return;

        List<Vector3> oldChildPoses = new List<Vector3>(100);
        for (int i = 0; i < Target.childCount; i++)
        {
            // Pairing stops at the shorter of the two child lists.
            if (i >= Object.childCount)
                break;

            Transform child = Target.GetChild(i);
            if (SaveLocalPositionsForSecondChilds)
            {
                // Grandchild world positions are recorded before the move and restored after it;
                // otherwise moving the parent would carry them along.
                oldChildPoses.Clear();
                for (int j = 0; j < child.childCount; j++)
                {
                    oldChildPoses.Add(child.GetChild(j).position);
                }
            }

            child.position = Object.GetChild(i).position;

            if (SaveLocalPositionsForSecondChilds)
            {
                for (int j = 0; j < child.childCount; j++)
                {
                    child.GetChild(j).position = oldChildPoses[j];
                }
            }
        }
    }
}
