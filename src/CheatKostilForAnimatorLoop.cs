/*
 * Saves this object's position on request and snaps it back there later.
 */
using UnityEngine;

public class CheatKostilForAnimatorLoop : MonoBehaviour
{
    Vector3 Pos;

    public void SetFrame()
    {
        transform.position = Pos;
    }

    public void SaveFrame()
    {
        Pos = transform.position;
    }
}
