/*
 * On start, turns on the police flasher of every car resolved from m_Cars, then raises this
 * class's own static CutsceneAfterExitToElectro event if it has subscribers.
 */
using PrilaVan;
using System;
using UnityEngine;

public class PoliceActivateAlarm : MonoBehaviour
{
    [SerializeField] private IObjectForWaypoint[] m_Cars;
    public static event Action CutsceneAfterExitToElectro;

    public void Start()
    {
        for (var i = 0; i < m_Cars.Length; i++)
        {
            m_Cars[i].Get().GetComponent<GroundVehicle>().Details.ActivePoliceFlasher(true);
        }
        if (CutsceneAfterExitToElectro != null)
            CutsceneAfterExitToElectro.Invoke();
    }
}
