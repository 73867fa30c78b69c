/*
 * Abstract camera base that raises the static Registry event with true on Start and false on
 * OnDestroy, so listeners can track which cameras exist.
 */
using System;
using UnityEngine;

public abstract class AbstractCamera : MonoBehaviour, ICameraManageable
{
    public static event Action<ICameraManageable, bool> Registry;

    public abstract Camera Get { get; }

    private void Start()
    {
        if (Registry != null)
        {
            Registry(this, true);
        }
    }

    private void OnDestroy()
    {
        if (Registry != null)
        {
            Registry(this, false);
        }
    }

    public abstract void TurnOff();
    public abstract void TurnOn();
}
