using UnityEngine;

/// <summary>
/// Abstract base class for components that should manage their target transform.
/// </summary>
public abstract class AbstractFollowTarget : MonoBehaviour
{
    [SerializeField] protected Follow Pos;
    [SerializeField] protected Follow Rot;

    public Transform Target; // объект которым управляют

    private Transform thisTrans; // наш трансформ

    Vector3 pos;
    Vector3 rot;
    Vector3 diff;

    /// <summary>
    /// Axes left off in Pos or Rot keep the values captured here from this object's transform, and
    /// following writes them onto Target.
    /// </summary>
    void Awake()
    {
        thisTrans = transform;
        pos = thisTrans.position;
        rot = thisTrans.eulerAngles;

        // Defaults keep Check usable when nothing was serialized.
        if (Pos == null)
            Pos = new Follow();

        if (Rot == null)
            Rot = new Follow();
    }

	///<summary>
	///Указать на объект который будет управлять поворотом Target.rotation
	///</summary>
    protected void FollowRotation(Vector3 newRot)
    {
        // если поворот изменился
        if (Rot.Check(ref newRot, ref rot, ref rot))
        {
            // поворачиваем цель
            Target.rotation = Quaternion.Euler(rot);
        }
    }

	///<summary>
	///Указать на объект который будет управлять положением Target.position
	///</summary>
    protected void FollowPosition(Vector3 newPos)
    {
        // если позиция изменилась
        if (Pos.Check(ref newPos, ref pos, ref pos))
        {
            // перемещаем цель
            Target.position = pos;
        }
    }

    /// <summary>
    /// Feeds Target's own position and angles back through Pos and Rot, so enabled axes track
    /// Target and the rest are held; skipped under FullLock or with no axis enabled.
    /// </summary>
    public void ManualFollow()
    {
        if (Target == null)
            return;

        if (!Pos.FullLock)
        {
            if (Pos.X || Pos.Y || Pos.Z)
                FollowPosition(Target.position);
        }

        if (!Rot.FullLock)
        {
            if (Rot.X || Rot.Y || Rot.Z)
                FollowRotation(Target.rotation.eulerAngles);
        }
    }

    /// <summary>
    /// Changes only the Pos axes; all three default to true.
    /// </summary>
    public void SetCopyPos(bool x = true, bool y = true, bool z = true)
    {
        Pos.X = x;
        Pos.Y = y;
        Pos.Z = z;
    }
}
