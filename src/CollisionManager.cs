using UnityEngine;

public class CollisionManager
{
    /// <summary>
    /// Only hits from a rigidbody carrying a GroundVehicle whose controller reports riding count.
    /// </summary>
    public static void CollisionsChar(CharacterInfo ch, Collision coll)
    {
        if (coll == null || coll.collider == null || ch == null || !ch.isActiveAndEnabled) return;
        Rigidbody rigidbody = coll.collider.attachedRigidbody;
        if (rigidbody == null) return;
        GroundVehicle component = rigidbody.GetComponent<GroundVehicle>();
        if (component == null || component.linkToController == null || !component.linkToController.IsCarRiding()) return;
        Vector3 velocity = rigidbody.velocity;
        float num2 = Mathf.Sqrt(velocity.x * velocity.x + velocity.y * velocity.y + velocity.z * velocity.z);
        bool flag1 = ch.GO == Player.Info.GO;
        if (flag1)
        {
            // The player needs at least 3 units/s and takes damage equal to the speed, capped at
            // 20; for example, 8.7 gives 8.
            if (num2 >= 3f)
            {
                if (ch.LifeControl != null) ch.LifeControl.setDamage((int) Mathf.Clamp(num2, 0f, 20f), true, component.GO, component.Owner);
                if (ch.MoveControl != null) ch.MoveControl.SetFallState(CharacterFallState.FallBack);
            }
        }
        else if (num2 >= 1.5f)
        {
            // Others take speed × 5, doubled above controller output speed 50, capped at 100; for
            // example, 12 × 10 = 120 gives 100.
            float num3 = 5f;
            if (component.linkToController.GetOutput().speed > 50f) num3 *= 2f;
            if (ch.LifeControl != null) ch.LifeControl.setDamage((int) Mathf.Clamp(num2 * num3, 0f, 100f), true, component.GO, component.Owner);
            if (ch.GetCarControl != null && !ch.GetCarControl.CharInVehicle)
            {
                if (ch.TF != null) ch.TF.LookAt(component.TF);
                if (ch.MoveControl != null) ch.MoveControl.SetFallState(CharacterFallState.FallBack);
            }

            if (ch.MoveControl != null) ch.MoveControl.SetFallState(CharacterFallState.FallBack);
        }
    }
}
