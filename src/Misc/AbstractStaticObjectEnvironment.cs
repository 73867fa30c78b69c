    using System.Collections.Generic;
    using UnityEngine;

namespace Misc
    {
    /// <summary>
    /// Scene clones sharing one innerID share one registry slot; the most recently awakened clone
    /// wins, and Get returns null for unknown IDs.
    /// </summary>
    public abstract class AbstractStaticObjectEnvironment : MonoBehaviour
        {

        // ID, Script
        static Dictionary<int, AbstractStaticObjectEnvironment> elems = new Dictionary<int, AbstractStaticObjectEnvironment>(5);

        // Child game objects and whether they are initiated
        GameObject[] objs = null;
        bool init = false;

        // This variable should be overriden with unique ID for every environment clone.
        protected int innerID;
        //------------------------------------------------------------------ HELPER FUNCTIONS

        // Returns element script with specified id (id of the unit, not the object instance, so it applies to all of the scene clones).
        protected static AbstractStaticObjectEnvironment Get(int id)
            {
            AbstractStaticObjectEnvironment env;
            return elems.TryGetValue(id, out env)? env : null;
            }

        // Misc helper functions
        // Activates/Deactivates object with specified ID
        public bool Activation(int id, bool state)
            {
            // Calls before Awake, negative or out-of-range IDs, and destroyed children all return
            // false instead of throwing.
            if (!init || id >= objs.Length || id < 0 || objs[id] == null)
                return false;
            else
                {
                objs[id].SetActive(state);
                return true;
                }
            }
        // Makes object active/inactive by its game object
        public bool Activation(GameObject go, bool state)
            {
            if (!init || go == null)
                return false;

            // Returns true even when the object is not a registered child; false only means not
            // initialised or null.
            for (int i = 0; i< objs.Length; i++)
                {
                if (objs[i] == go)
                    {
                    go.SetActive(state);
                    break;
                    }
                }

            return true;
            }
            
        /// <summary>
        /// Only direct children are collected, in hierarchy order, so a child's ID is its sibling
        /// index at Awake time.
        /// </summary>
        void Awake()
            {
            // It reads all children of this tree and creates inner data out of them. So everything inside of tree should be game objects only!
            int number = transform.childCount;
            objs = new GameObject[number];

            for (int i = 0; i < number; i++)
                objs[i] = transform.GetChild(i).gameObject;
                
            // Overwrites instead of Add so a later clone with the same ID does not throw on a
            // duplicate key.
            if (elems.ContainsKey(innerID))
                elems[innerID] = this;
            else 
                elems.Add(innerID, this);

            init = true;
            }

        void OnDestroy()
            {
            // Removes the entry by ID only if this clone still owns it.
            AbstractStaticObjectEnvironment env;
            if (elems.TryGetValue(innerID, out env) && env == this)
                elems.Remove(innerID);
            }

        }

    }
