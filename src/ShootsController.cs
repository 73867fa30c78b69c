using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps who has fired lately: each shot marks its shooter for a while.
/// </summary>
public class ShootsController : MonoBehaviour
{
    public static ShootsController Instance;

    private readonly Dictionary<GameObject, float> shooters = new Dictionary<GameObject, float>();

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Marks the shooter as shooting for the given seconds.
    /// </summary>
    public void AddShootItem(GameObject shooter, float time)
    {
        shooters[shooter] = Time.time + time;
    }
}
