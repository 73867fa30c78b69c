/*
 * Turns renderers on or off by their distance from the player's position, and only re-checks after
 * that position has moved more than maxDistOptimise. Two sets are checked: the serialized objs
 * array, whose positions stay fixed, and the static listRegisters filled through Register, whose
 * positions can be refreshed from their transforms. SetDistanceMode chooses how each RenderData's
 * CurSqrDist threshold comes from its SqrDistance and a multiplier, writes it into both sets and
 * then runs Update again. All tests compare squared distances, so no square root is taken per
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OptimizeOnDistance
{
    public class DisableRenderOnDistance : MonoBehaviour
    {
        /// <summary>
        /// Mode chosen by SetDistanceMode: 0 uses each SqrDistance as stored, 1 scales it by
        /// multiplier, 2 gives every object multiplier itself as threshold.
        /// </summary>
        private int changeDistanceState;

        [SerializeField, HideInInspector]
        private RenderData[] objs;
        /// <summary>
        /// Highest index left for the one-by-one loop in UpdateStatic; indexes above it come in
        /// whole blocks of ten.
        /// </summary>
        private int remainsObjs;
        private int beginIndex;

        public static DisableRenderOnDistance I;

        Vector3 targetPos;
        RenderData currentRod;
        private float multiplier = 1.0f;
        /// <summary>
        /// In mode 1 the multiplier becomes the square root of value, so value 4 turns a squared
        /// threshold of 100 into 200. In mode 2 it becomes value squared, so value 50 gives every
        /// object the squared threshold 2500, i.e. 50 units. Any other mode puts back 1 and the
        /// stored distances.
        /// </summary>
        public void SetDistanceMode(int mode, float value = 1.0f)
        {
            if (mode == 1)
            {
                if (multiplier <= 0f)
                {
                    multiplier = 1f;
                }
                else
                {
                    multiplier = (float) System.Math.Sqrt(value);
                }
            }
            else if (mode == 2)
            {
                multiplier = value * value;
                if (multiplier < 0f)
                {
                    multiplier = float.MaxValue;
                }
            }
            else
            {
                multiplier = 1f;
            }

            // Must be set before ApplyDistances and the loop below, since both read
            // changeDistanceState.
            changeDistanceState = mode;
            ApplyDistances();
            // Registered entries get the same threshold formula as objs.
            for (var index = listRegisters.Count - 1; index >= 0; index--)
            {
                currentRod = listRegisters[index];
                currentRod.CurSqrDist = changeDistanceState == 0 ? currentRod.SqrDistance : changeDistanceState == 1 ? currentRod.SqrDistance * multiplier : multiplier;
            }
            // Runs the visibility pass right away instead of waiting for the next frame, still
            // behind Update's movement check.
            Update();
        }

        void ApplyDistances()
        {
            for (var index = objs.Length - 1; index >= 0; index--)
            {
                currentRod = objs[index];
                currentRod.CurSqrDist = changeDistanceState == 0 ? currentRod.SqrDistance : changeDistanceState == 1 ? currentRod.SqrDistance * multiplier : multiplier;
            }
        }

        float x, y, z;
        Vector3 lastTargetPos;
        /// <summary>
        /// World units the target must move before anything is checked again; compared squared, so
        /// 3 means a squared step above 9.
        /// </summary>
        [SerializeField] private float maxDistOptimise = 3f;

        void Start()
        {
            // Example: 23 objs gives blocks 2, remainsObjs 2 and beginIndex 22, so UpdateStatic
            // covers indexes 22 to 3 in two passes of ten and then 2, 1 and 0 singly. An empty
            // array gives beginIndex -1, which UpdateStatic treats as nothing to do.
            var blocks = objs.Length / 10;
            remainsObjs = objs.Length - blocks * 10 - 1;
            beginIndex = objs.Length - 1;

            ApplyDistances();
        }

        private void Awake()
        {
            // Whichever instance wakes last becomes I.
            I = this;
        }

        /// <summary>
        /// Follows the controlled object when there is one, otherwise the position of
        /// Player.Info.TF.
        /// </summary>
        private Vector3 Target => Player.CurrentObjectPlayerControl == null ? Player.Info.TF.position : Player.CurrentObjectPlayerControl.position;
        
        /// <summary>
        /// Null is ignored. Registering the same data twice adds it twice, and each unregister
        /// removes only one occurrence.
        /// </summary>
        public static void Register(RenderData data, bool register)
        {
            if (data == null)
            {
                return;
            }

            if (register)
            {
                listRegisters.Add(data);
                return;
            }

            var index = listRegisters.IndexOf(data);
            
            if (index != -1)
            {
                listRegisters.RemoveAt(index);
            }
        }

        private void OnDestroy()
        {
            // The list is static, so without this its entries would outlive the component.
            listRegisters.Clear();
        }

        void Update()
        {
            targetPos = Target;

            // x, y and z are fields read by UpdateStatic and UpdateRegistered, so they must be set
            // before those calls.
            x = targetPos.x;
            y = targetPos.y;
            z = targetPos.z;
            // E.g. last position (0,0,0) and target at (2,2,0): squared step 8 is not above 9, so
            // nothing is re-checked.
            if ((lastTargetPos.x - x) * (lastTargetPos.x - x) + (lastTargetPos.y - y) * (lastTargetPos.y - y) + (lastTargetPos.z - z) * (lastTargetPos.z - z) <= maxDistOptimise * maxDistOptimise)
            {
                return;
            }

            // The reference point moves only when a pass runs, so slow drift adds up until it
            // passes the threshold.
            lastTargetPos.x = x;
            lastTargetPos.y = y;
            lastTargetPos.z = z;

            UpdateStatic();
            
            UpdateRegistered();
        }
        
        void UpdateRegistered()
        {
            for (var index = listRegisters.Count - 1; index >= 0; index--)
            {
                currentRod = listRegisters[index];

                // Entries not marked static take their transform's current position each pass;
                // static ones keep the stored StaticPosition.
                if (!currentRod.IsStatic)
                {
                    currentRod.StaticPosition = currentRod.tf.position;
                }

                // Only strictly beyond the threshold hides; at exactly CurSqrDist the renderer
                // stays shown.
                if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                {
                    // Renderer.enabled is written only on a change of state, and an isRenderer
                    // value other than 0 or 1 is never touched.
                    if (currentRod.isRenderer != 1) {
                        continue;
                    }

                    currentRod.isRenderer = 0;
                    currentRod.Renderer.enabled = false;
                }
                else
                {
                    if (currentRod.isRenderer != 0)
                    {
                        continue;
                    }

                    currentRod.isRenderer = 1;
                    currentRod.Renderer.enabled = true;
                }
            }
        }
        void UpdateStatic()
        {
            if (beginIndex == -1)
            {
                return;
            }

            // beginIndex minus remainsObjs is a multiple of ten, so each pass reads ten entries
            // and index ends exactly on remainsObjs.
            for (var index = beginIndex; index > remainsObjs;)
            {
                // The same test as in UpdateRegistered, written out ten times per pass.
                currentRod = objs[index--];
                if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[index--];
                if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[index--];
                if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[index--];
                if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[index--];
                if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[index--];
                if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[index--];
                if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[index--];
                if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[index--];
                if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }

                currentRod = objs[index--];
                if ((currentRod.StaticPosition.x - x) * (currentRod.StaticPosition.x - x) + (currentRod.StaticPosition.y - y) * (currentRod.StaticPosition.y - y) + (currentRod.StaticPosition.z - z) * (currentRod.StaticPosition.z - z) > currentRod.CurSqrDist)
                {
                    if (currentRod.isRenderer == 1)
                    {
                        currentRod.isRenderer = 0;
                        currentRod.Renderer.enabled = false;
                    }
                }
                else
                {
                    if (currentRod.isRenderer == 0)
                    {
                        currentRod.isRenderer = 1;
                        currentRod.Renderer.enabled = true;
                    }
                }
            }

            // Handles indexes remainsObjs down to 0; when objs.Length is a multiple of ten
            // remainsObjs is -1 and this loop does not run.
            var remainIndex = remainsObjs;
            while (remainIndex >= 0)
            {
                currentRod = objs[remainIndex--];
                if ((x - currentRod.StaticPosition.x) * (x - currentRod.StaticPosition.x) + (y - currentRod.StaticPosition.y) * (y - currentRod.StaticPosition.y) + (z - currentRod.StaticPosition.z) * (z - currentRod.StaticPosition.z) > currentRod.CurSqrDist)
                {
                    if (currentRod.isRenderer != 1) {
                        continue;
                    }

                    currentRod.Renderer.enabled = false;
                    currentRod.isRenderer = 0;
                }
                else
                {
                    if (currentRod.isRenderer != 0)
                    {
                        continue;
                    }

                    currentRod.Renderer.enabled = true;
                    currentRod.isRenderer = 1;
                }
            }
        }

        /// <summary>
        /// One list shared by every instance and filled through the static Register.
        /// </summary>
        private static List<RenderData> listRegisters = new List<RenderData>(200);
    }

    [System.Serializable]
    public class RenderData
    {
        public Renderer Renderer;
        
        /// <summary>
        /// 1 while this code keeps Renderer enabled, 0 while it keeps it disabled.
        /// </summary>
        public byte isRenderer;
        /// <summary>
        /// Point measured against the target; overwritten each pass for registered entries that are
        /// not static.
        /// </summary>
        public Vector3 StaticPosition;
        /// <summary>
        /// Squared threshold before any mode from SetDistanceMode is applied.
        /// </summary>
        public float SqrDistance;
        [System.NonSerialized] public bool IsStatic;
        [System.NonSerialized] public Transform tf;
        /// <summary>
        /// Threshold actually compared, rebuilt by ApplyDistances and SetDistanceMode; for objs it
        /// is first set in Start.
        /// </summary>
        [System.NonSerialized] public float CurSqrDist;
    }
}
