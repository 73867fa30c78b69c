/*
 * Merges lanes by moving every child of Lanes[1] onward under Lanes[0]. Each moved child gets the
 * name of its source lane appended, so a child "Car" in lane "Lane2" becomes "Car_Lane2".
 */
using PrilaVan;
using UnityEngine;

/// <summary>
/// Объединяет дорожки в одну группу
/// </summary>
[Editor(Show = false)]
public class CombineLanes : MonoBehaviour
{
    public Transform[] Lanes;

    public void Combine()
    {
        if (Lanes.Length == 0)
            return;
        Transform main = Lanes[0];
        for (int i = 1; i < Lanes.Length; i++)
        {
            Transform cur = Lanes[i];
            Debug.Log(cur.childCount);
            // Children are taken from last to first because reparenting removes each one from cur
            // and shifts the indices of the rest.
            for (int j = cur.childCount - 1; j >= 0; j--)
            {
                Debug.Log("AA");
                var cgo = cur.GetChild(j).gameObject;
                cgo.name = cgo.name + "_" + cur.gameObject.name;
                cur.GetChild(j).SetParent(main);
            }
            
        }
    }

    public void Separate()
    { 
        
    }
}
