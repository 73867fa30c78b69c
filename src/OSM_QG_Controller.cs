/*
 * Unity component whose Start and Update callbacks currently perform no work.
 */
using UnityEngine;

public class OSM_QG_Controller : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
