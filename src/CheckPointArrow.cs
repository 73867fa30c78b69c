/*
 * Keeps a list of world targets, each paired with a UI arrow taken from the MiniPullCheckArrow
 * pool. In every LateUpdate while the camera is active, UpdateArrows projects each target to the
 * screen and labels its arrow with the distance from the controlled player. It puts the arrow
 * above the target when the target is visible, or pins it to the screen border toward the target
 * otherwise. A separate unique target uses an arrow supplied by the caller under parentUnique.
 * Clear, ResetTargets and AddTarget put it back in the list after clearing. The pause panel turns
 * the pool off and on.
 */
using UnityEngine;
using System.Collections.Generic;
using PrilaVan;

/// <summary>
/// класс для работы с анимацией стрелок
/// </summary>
[RequireComponent(typeof(MiniPullCheckArrow))]
[Editor(Show = false)]
public class CheckPointArrow : MonoBehaviour
{
    private class ArrowTarget
    {
        public Transform Target;

        public PrilaVan.MasterArrow Arrow;

        Vector3 rotation = new Vector3(0, 0, 180);

        public Vector3 Offset;

        /// <summary>
        /// An entry whose target or arrow object has been destroyed becomes invalid, and
        /// UpdateArrows drops it.
        /// </summary>
        public bool IsValid { get { return !(Target == null || Arrow.Obj == null); } }

        public void SetPosition(Vector2 position)
        {
            Arrow.Obj.position = position;
        }
    }


    List<ArrowTarget> targets = new List<ArrowTarget>();

    public static CheckPointArrow Instance;

    public Camera ViewCam;

    ArrowTarget node;

    Vector3 relPos;

    Vector3 dirLocal;
    MiniPullCheckArrow pullArrow;

    [SerializeField]
    RectTransform parentUnique;

    ArrowTarget uniqueTarget;

    void ShowDistance(ArrowTarget target, float distance)
    {
        // The distance is truncated, not rounded: 12.9 becomes "12m".
        target.Arrow.SetText((int)distance + "m");
    }


#region Block update

    [SerializeField]
    List<RectTransform> blockZones;

    public void AddBlockZone(RectTransform zone)
    {
        if (zone == null)
            return;
        // Null zones and zones already in the list are skipped. In AddBlockZones this also catches
        // repeats inside the same array, because each Contains check sees earlier adds.
        if (!blockZones.Contains(zone))
            blockZones.Add(zone);
    }

    public void AddBlockZones(RectTransform[] zones)
    {
        if (zones == null)
            return;
        for (int i = zones.Length - 1; i >= 0; i--)
        {
            if (zones[i] == null ||
                blockZones.Contains(zones[i]))
                continue;
            blockZones.Add(zones[i]);
        }
    }

    


#endregion

#region Targets manipulation methods

    public void ResetTargets()
    {
        // Every pooled arrow goes back to the pool. Only the unique target survives, as long as
        // its arrow still exists.
        targets.Clear();
        pullArrow.FreeAllActive();
        if (uniqueTarget != null && uniqueTarget.Arrow.Obj != null)
            targets.Add(uniqueTarget);
    }

    public void SetDistance(int index, float distance)
    {
        // The index follows list order, where the unique target may come first. When the camera is
        // active, UpdateArrows overwrites this label on the next LateUpdate.
        if (targets.Count > index)
            ShowDistance(targets[index], distance);
    }

    public void AddTarget(Transform target, Vector3 offset = default(Vector3))
    {
        if (target == null)
            return;
		// Clear returns the arrows of earlier targets to the pool, so the new target replaces any
		// previous regular one.
		Clear();
        if (uniqueTarget != null)
            targets.Add(uniqueTarget);
        targets.Add(new ArrowTarget()
        {
            Target = target,
            Arrow = new PrilaVan.MasterArrow(pullArrow.Get()), Offset = offset
        });
    }

    public void SetUniqueTarget(Transform target, RectTransform arrow, Vector3 offset = default(Vector3))
    {
        // The previous unique arrow's GameObject is destroyed. Its stale entry later fails IsValid
        // and is removed in UpdateArrows.
        DestroyUniqueTarget();
        arrow.SetParent(parentUnique);
        // Scale is reset after reparenting so the arrow keeps its intended size under
        // parentUnique.
        arrow.localScale = Vector3.one;
        uniqueTarget = new ArrowTarget()
        {
            Target = target,
            Arrow = new PrilaVan.MasterArrow(arrow),
            Offset = offset
        };
        targets.Add(uniqueTarget);
    }

    public void DestroyUniqueTarget()
    {
        if (uniqueTarget != null && uniqueTarget.Arrow.Obj != null)
            Destroy((uniqueTarget.Arrow.Obj.gameObject));

    }

    public void RemoveTarget(Transform target)
    {
        for (int i = 0; i < targets.Count; i++)
        {
            node = targets[i];
            if (node.Target == target)
            {
                // The arrow goes back to the pool before the entry is removed.
                pullArrow.PushFree(node.Arrow.Obj);
                targets.Remove(node);
            }
        }
    }

    public void Deactivate()
    {
        pullArrow.SetActive(false);
    }

    public void Active()
    {
        pullArrow.SetActive(true);
    }

    public void Clear()
    {
        targets.Clear();
        pullArrow.FreeAllActive();
        if (uniqueTarget != null && uniqueTarget.Arrow.Obj != null)
            targets.Add(uniqueTarget);
    }

#endregion

#region Execute methods

    void Awake()
    {
        Instance = this;
        pullArrow = GetComponent<MiniPullCheckArrow>();
        // Awake passes ViewCam, so curCam starts as the inspector camera.
        SetCamera(ViewCam);
    }

    void Start()
    {
        UIPausePanel.I.Activity += OnPauseActivity;
    }

    void OnPauseActivity(int panel, bool paused)
    {
        // The panel index is ignored; only the paused flag matters.
        if (paused) Deactivate();
        else Active();
    }

    void UpdateDistance(ArrowTarget target, Vector3 playerPos)
    {
        Vector3 playerPosOriginal = target.Target.position;

        // This is the straight-line distance from the player to the target's own position, with
        // the offset excluded. For example, points (0,0,0) and (3,4,0) give 5, shown as "5m".
        float distance = (float)System.Math.Sqrt((playerPos.x - playerPosOriginal.x) * (playerPos.x - playerPosOriginal.x)
            + (playerPos.y - playerPosOriginal.y) * (playerPos.y - playerPosOriginal.y)
            + (playerPos.z - playerPosOriginal.z) * (playerPos.z - playerPosOriginal.z));
        ShowDistance(target, distance);
    }

    Camera curCam;

    public void SetCamera(Camera cam)
    {
        // Passing null falls back to ViewCam.
        curCam = cam == null ? ViewCam : cam;
    }

    bool kostyl;

    void UpdateArrows()
    {
        Vector3 playerPos = Player.CurrentObjectPlayerControl.position;

        ArrowTarget target;

        // Iterating backwards lets RemoveAt delete invalid entries without skipping the next one.
        for (int i = targets.Count - 1; i >= 0; i--)
        {
            target = targets[i];

            //Утечка
            if (!target.IsValid)
            {
                targets.RemoveAt(i);
                continue;
            }
            // Half the arrow size is used to shift and clamp the arrow so it stays fully on
            // screen.
            var sd = target.Arrow.GetSize() / 2f;

            UpdateDistance(target, playerPos);
            relPos = curCam.WorldToScreenPoint(target.Target.position + target.Offset);
            Vector2 result;
            // A target counts as visible only if it is strictly inside the screen rectangle and in
            // front of the camera (z > 0). The arrow is then raised by half its height above the
            // point.
            if (relPos.x < Screen.width && relPos.x > 0f && relPos.y < Screen.height && relPos.y > 0f && relPos.z > 0f)
            {

                result.x = relPos.x;
                result.y = relPos.y + target.Arrow.Obj.sizeDelta.y / 2f;
                kostyl = false;
            }
            else
            {
                // Points behind the camera project mirrored. Negating them makes the arrow point
                // the right way.
                if (relPos.z < 0f)
                    relPos *= -1;
                Vector3 center = new Vector3(Screen.width, Screen.height, 0f) / 2f;
                relPos -= center;
                //Угол
                float angle = Mathf.Atan2(relPos.x, relPos.y);
                float cos = Mathf.Cos(angle);
                float sin = Mathf.Sin(angle);
                float tg = cos / sin;
                if (cos > 0)
                {
                    // The arrow is placed where the ray from the centre hits the top or bottom
                    // edge. On a 1920×1080 screen, with centre (960,540) and relative point
                    // (400,800), tg is 2 and x is 540/2 = 270.
                    relPos.x = center.y / tg;
                    relPos.y = center.y + sd.x;
                }
                else
                {
                    relPos.x = -center.y / tg;
                    relPos.y = -center.y + sd.x;
                }

                // If the top or bottom hit lies beyond the side, the arrow moves to the side edge
                // instead. For relative point (1000,100), tg is 0.1, the first x is 5400, so x
                // becomes 960 and y becomes 96 plus the offset.
                if (relPos.x > center.x)
                {
                    relPos.x = center.x;
                    relPos.y = center.x * tg + sd.x;
                }
                else if (relPos.x < -center.x)
                {
                    relPos.x = -center.x;
                    relPos.y = -center.x * tg + sd.x;
                }
                relPos += center;

                result.x = relPos.x;
                result.y = relPos.y;
            }
             
            // The final clamp keeps the arrow's centre at least half its size inside every screen
            // edge.
            target.SetPosition(new Vector2(Mathf.Clamp(result.x, sd.x, Screen.width - sd.x), Mathf.Clamp(result.y, sd.y, Screen.height - sd.y)));


        }
    }


    /// <summary>
    /// This runs after every Update, so arrows follow where targets moved this frame.
    /// </summary>
    void LateUpdate()
    {
        if (curCam != null && curCam.isActiveAndEnabled)
            UpdateArrows();
    }
#endregion
}
