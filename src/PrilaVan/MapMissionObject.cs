/*
 * Shows or hides a mission waypoint's map marker by switching its whole GameObject, children
 * included, on or off.
 */
using UnityEngine;

namespace PrilaVan
{
    public class MapMissionObject : MonoBehaviour, IMissionMapObject
    {
        private GameMaps.MappedObject mo;

        void Awake()
        {
            
        }

        public void EnableMap()
        {
            gameObject.SetActive(true);
        }

        public void DisableMap()
        {
            gameObject.SetActive(false);
        }
    }
}
