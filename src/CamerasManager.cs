/*
 * Subscribes in Awake to the static AbstractCamera.Registry event and routes each notification to
 * RegisterCamera or UnRegisterCamera, both of which return at once for a null camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class CamerasManager : MonoBehaviour
{
    private List<ICameraManageable> cameras = new List<ICameraManageable>(5);

    private void Awake()
    {
        AbstractCamera.Registry += Cameras_Register_Unregister;
    }

    /// <summary>
    /// A true flag means register and a false flag means unregister.
    /// </summary>
    private void Cameras_Register_Unregister(ICameraManageable camera,bool isRegister)
    {
        if (isRegister)
        {
            RegisterCamera(camera);
        }
        else
        {
            UnRegisterCamera(camera);
        }
    }

    public void RegisterCamera(ICameraManageable camera)
    {
        if (camera == null) return;
    }

    public void UnRegisterCamera(ICameraManageable camera)
    {
        if (camera == null) return;
    }
}
