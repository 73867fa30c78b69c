/*
 * Places one pooled arrow above each tracked target. The arrows and displacement lists are kept
 * index-aligned with targets: MaxSpawn grows the arrow list to cover every target, and CheckPit
 * recomputes each target's vertical offset from its renderers. LateUpdate then moves or hides the
 * arrows every frame. Any change to the target list should be followed by CheckPit so the offsets
 * match the new indices.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MultitargetPointer : MonoBehaviour
{
    public static MultitargetPointer I;
    [SerializeField]
    GameObject prefabArrow;
    public Transform basePos;

    [SerializeField]
    Transform FLCam;

    Camera FLC;

    [SerializeField]
    float dist = 25;
    [SerializeField]
    List<Transform> targets = new List<Transform>(10);
    List<Transform> arrows = new List<Transform>(10);
    List<Vector3> displacement = new List<Vector3>(10);

    void Awake()
    {
        I = this;
    }

    // Use this for initialization
    void Start()
    {
        FLC = FLCam.GetComponent<Camera>();
        MaxSpawn();
        CheckPit();
    }

    public void AddTargets(Transform target)
    {
        targets.Add(target);
        MaxSpawn(); CheckPit();
    }
    public void AddTargets(Transform[] target)
    {
        targets.AddRange(target);
        MaxSpawn(); CheckPit();
    }

    public void ClearTargets()
    {
        targets.Clear();
        // Arrows are handed to SendObject and the list is emptied, so later additions spawn fresh
        // arrows through MaxSpawn.
        foreach (var item in arrows)
        {
			item.SendObject();
        }
        arrows.Clear();
    }


    public void RemoveTargets(Transform target)
    {
        targets.Remove(target);
        // Removal leaves the arrows in place; LateUpdate hides the surplus ones beyond the target
        // count.
        CheckPit();
    }
    public void RemoveTargets(Transform[] target)
    {
        for (int i = 0; i < target.Length; i++)
        {
            int ss = targets.IndexOf(target[i]);
            if (ss != -1)
                targets.RemoveAt(ss);    
        }
        CheckPit();
    }
    void MaxSpawn()
    {
        while (targets.Count > arrows.Count)
        {
			arrows.Add(ObjectPoolExtensions.Spawn(prefabArrow, TransEx.V3Zero, Quaternion.Euler(-90, 0, 0), transform).transform);
        }
    }



    Renderer[] tempRens;

    float[] tempY;


    void CheckPit()
    {
        while (displacement.Count < targets.Count)
        {
            displacement.Add(Vector3.zero);
        }
        for (int i = 0; i < targets.Count; i++)
        {
            tempRens = targets[i].GetComponentsInChildren<Renderer>();

            tempY = new float[tempRens.Length];
            for (int j = 0; j < tempRens.Length; j++)
            {
                // The offset is the renderer's top above the target plus a margin: a bounds center
                // 1 above with extents.y 2 gives 1 + 2.4 + 0.5 = 3.9. Particle renderers get
                // negative infinity, so they never win the Max while another renderer exists.
                tempY[j] = tempRens[j].GetComponent<ParticleSystem>() == null ? (((tempRens[j].bounds.center - targets[i].position).y + (tempRens[j].bounds.extents.y * 1.2f) + 0.5f)) : float.NegativeInfinity;
            }

            displacement[i] = new Vector3(0, Mathf.Max(tempY), 0);


        }
    }

    void LateUpdate()
    {

        // Runs in reverse so that removing a destroyed target does not skip the next index.
        for (int i = targets.Count - 1; i >= 0; i--)
        {
            if (targets[i] == null)
                RemoveTargets(targets[i]);
        }


        for (int targ = 0; targ < targets.Count; targ++)
        {
            if ((targets[targ].position - basePos.position).sqrMagnitude < dist)
            {
                arrows[targ].position = targets[targ].position + displacement[targ];
                if (!arrows[targ].gameObject.activeSelf)
                    arrows[targ].gameObject.SetActive(true);
            }
            else
            {
                if (arrows[targ].gameObject.activeSelf)
                    arrows[targ].gameObject.SetActive(false);
            }
        }

        for (int ar = targets.Count; ar < arrows.Count; ar++)
        {
            if (arrows[ar].gameObject.activeSelf)
                arrows[ar].gameObject.SetActive(false);
        }
    }
}
