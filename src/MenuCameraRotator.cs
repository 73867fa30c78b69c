using UnityEngine;

/// <summary>
/// написанно для сцены Searcher на прототипе, не применяется
/// </summary>
public class MenuCameraRotator : MonoBehaviour
{
    public float RotationAmount;
    private Vector3 cachRotAmount;
    void Awake()
    {
        // RotationAmount is read only here, in degrees per frame, so the speed depends on frame
        // rate.
        cachRotAmount = new Vector3(0, RotationAmount, 0);
    }
    private void Update()
    {
        transform.Rotate(cachRotAmount);
    }
}
