using UnityEngine;

/// <summary>
/// The engine's constant vectors and the identity rotation, held once for the transform code.
/// </summary>
public static class TransEx
{
    public static readonly Vector3 V3Zero = Vector3.zero;
    public static readonly Vector3 V3One = Vector3.one;
    public static readonly Vector3 V3Up = Vector3.up;
    public static readonly Vector3 V3Down = Vector3.down;
    public static readonly Vector3 V3Forward = Vector3.forward;
    public static readonly Vector3 V3Back = Vector3.back;
    public static readonly Vector3 V3Left = Vector3.left;
    public static readonly Quaternion RotZero = Quaternion.identity;
}
