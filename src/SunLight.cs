using UnityEngine;

/// <summary>
/// Marks the city's sun, which missions switch off indoors.
/// </summary>
public class SunLight : MonoBehaviour
{
    public static SunLight I;

    private void Awake()
    {
        I = this;
    }
}
