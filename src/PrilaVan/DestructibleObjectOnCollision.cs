/*
 * LambDestroyController is a single collector for hidden destructible objects: on each tick of its
 * timer it checks every queued object's start position against the player.
 * DestructibleObjectOnCollision breaks on a hard enough impact, gains a Rigidbody and raises
 * Destructed. After four seconds it destroys that Rigidbody, hides itself and queues itself with
 * the controller. When the start point is far enough from the player, the controller calls
 * IfOutPlazeReturnObject, which shows the object again at its start pose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
    //controller for free object
    public class LambDestroyController : MonoBehaviour
    {
        /// <summary>
        /// Compared against a squared distance, so 10000 means a distance of 100 units.
        /// </summary>
        private const int Limit = 10000;
        private IDestructible iDOOC;
        private List<IDestructible> collectTimerTemps = new List<IDestructible>(200);

        /// <summary>
        /// Awake destroys any later copy of this component, so only the first instance collects
        /// objects.
        /// </summary>
        private static LambDestroyController instance;
        private void Awake()
        {
            if (instance != null)
            {
                Destroy(this);
                return;
            }
            instance = this;
        }
        
        MasterTimer measureCount = new MasterTimer(1f,1f,1f);
        public static void DestructDelayed(IDestructible instance)
        {
            // Objects queued while no controller exists are dropped.
            if (LambDestroyController.instance != null && LambDestroyController.instance.gameObject != null)
            {
                LambDestroyController.instance.collectTimerTemps.Add(instance);
            }
        }

        void Update()
        {
            if (collectTimerTemps.Count == 0) return;
            // The scan runs only on frames where UpdateAndReset returns true, not on every frame.
            if (!measureCount.UpdateAndReset())return;
            Vector3 pivot = Player.CurrentObjectPlayerControl.position;
            
            // Walking backwards lets RemoveAt drop null entries without skipping the next one.
            for (int i = collectTimerTemps.Count - 1; i >= 0; i--)
            {
                iDOOC = collectTimerTemps[i];
                if (iDOOC == null)
                {
                    collectTimerTemps.RemoveAt(i);
                    continue;
                }
                
                var st = iDOOC.StartPosition;
                // For example, pivot (0,0,0) and start (60,0,90) give 3600+8100=11700, which
                // exceeds Limit, so the object is returned.
                float d = (pivot.x - st.x) * (pivot.x - st.x) + (pivot.y - st.y) * (pivot.y - st.y) + (pivot.z - st.z) * (pivot.z - st.z);
                if (d > Limit)
                {
                    iDOOC.IfOutPlazeReturnObject();
                }
            }
        }
    }

 
    //this script allows you to create recyclable interactive destructible objects
    public class DestructibleObjectOnCollision : MonoBehaviour, IDestructible
    {
        public static event Action<GameObject> Destructed;
        
        DefaultComponents def;
        public Vector3 StartPosition => startPosition;
        
        private Rigidbody rg;
        private bool isDestructed;
        private bool isReset;
        private bool isInitializeDone = false;
        private Vector3 startPosition; private Quaternion startRotation;

        private Action returnItem;
        
        void OnCollisionEnter(Collision collision)
        {
            if (isDestructed)
            {
                return;
            }
            
            // The start pose is recorded lazily, at the first collision.
            if (isInitializeDone == false)
            {
                Initialize();
            }
       
            Vector3 v = collision.relativeVelocity;
            // For example, a relative velocity of (3,0,4) gives 5, which breaks the object, while
            // (2,0,3) gives about 3.6, which does not.
            float crushVelocity = (float)System.Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            if (crushVelocity > 4f)
            {
                // Setting this before adding the Rigidbody makes later contacts return early.
                isDestructed = true;
                rg = def.GO.AddComponent<Rigidbody>();
                // The push runs along the first contact normal at half the impact speed, so an
                // impact at 6 gives 3.
                rg.velocity = collision.contacts[0].normal * crushVelocity * 0.5f;
 
                TimerController.SetTimer(4f,returnItem, false);
                
                if (Destructed != null) Destructed.Invoke(this.gameObject);
            }
            
        }

        private void Initialize()
        {
            def = new DefaultComponents(this);
            startPosition = def.TF.position;
            startRotation = def.TF.rotation;
            
            returnItem = ReturnItem;
            isInitializeDone = true;
        }

        public void IfOutPlazeReturnObject()
        {
            // Only ReturnItem sets isReset, so the object is restored only after it has been
            // hidden.
            if (!isReset)
            {
                return;
            }
            
			if (def.GO != null)
			{
				def.GO.SetActive(true);
	            def.TF.position = startPosition;
	            def.TF.rotation = startRotation;
            }
         
            isDestructed = false;
            isReset = false;
        }


        void ReturnItem()
        {
            if (rg != null)
            {
                
                Destroy(rg,0);
                
            }

            if (def.GO != null)
            {
                def.GO.SetActive(false);
                isReset = true;
                LambDestroyController.DestructDelayed(this);
            }
        }
    }
}
