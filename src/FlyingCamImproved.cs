using System;
using UnityEngine;

/// <summary>
/// The camera of the cover fights: flies from where it is to a camera point and reports the end
/// of the flight with OnFlyEnd. A flight takes 1 / FlySpeed seconds.
/// </summary>
public class FlyingCamImproved : MonoBehaviour
{
    public static FlyingCamImproved I;

    public float FlySpeed = 1f;

    public event Action OnFlyEnd;

    Transform target;
    Vector3 fromPos;
    Quaternion fromRot;
    float progress;
    /// <summary>
    /// Added to the camera point: a shift in the point's own axes and a turn in degrees.
    /// </summary>
    Vector3 shift;
    Vector3 turn;

    void Awake()
    {
        I = this;
    }

    /// <summary>
    /// Starts a flight to the point.
    /// </summary>
    public void AAAAAAAAAAAAAAAAgg(Transform point)
    {
        target = point;
        fromPos = transform.position;
        fromRot = transform.rotation;
        progress = 0;
    }

    /// <summary>
    /// Drops the flight where the camera is; OnFlyEnd is not raised.
    /// </summary>
    public void AAAAAAAAAAAAAAAAgn()
    {
        target = null;
    }

    public void AAAAAAAAAAAAAAAAAAAgo(int x, int y, int z)
    {
        shift = new Vector3(x, y, z);
    }

    public void AAAAAAAAAAAAAAAAAAAgn(int x, int y, int z)
    {
        turn = new Vector3(x, y, z);
    }

    void LateUpdate()
    {
        if (target == null)
            return;
        progress = Mathf.Clamp01(progress + FlySpeed * Time.deltaTime);
        transform.position = Vector3.Lerp(fromPos, target.TransformPoint(shift), progress);
        transform.rotation = Quaternion.Slerp(fromRot, target.rotation * Quaternion.Euler(turn), progress);
        if (progress >= 1f)
        {
            target = null;
            if (OnFlyEnd != null)
                OnFlyEnd();
        }
    }
}
