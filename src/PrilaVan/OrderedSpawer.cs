/*
 * Subclass of SpawnerForWaypoint whose only member is an empty Awake.
 */
using UnityEngine;
using PrilaVan;



namespace PrilaVan
{
    public  class OrderedSpawer : SpawnerForWaypoint
    {
        private void Awake()
        {
           
        }
 
    }
}
