/*
 * Applies damage and a knockdown to a character struck by a ground vehicle whose controller
 * reports that the vehicle is being ridden. Speed is the magnitude of the vehicle rigidbody's
 * velocity.
 */
using UnityEngine;

public class CollisionManager
{
    public static void CollisionsChar(CharacterInfo ch, Collision coll)
    {
        if (coll == null || coll.collider == null || ch == null || !ch.isActiveAndEnabled) return;
        Rigidbody rigidbody = coll.collider.attachedRigidbody;
        if (rigidbody == null) return;
        GroundVehicle vehicle = rigidbody.GetComponent<GroundVehicle>();
        if (vehicle == null || vehicle.linkToController == null || !vehicle.linkToController.IsCarRiding()) return;
        Vector3 velocity = rigidbody.velocity;
        float speed = Mathf.Sqrt(velocity.x * velocity.x + velocity.y * velocity.y + velocity.z * velocity.z);
        if (ch.GO == Player.Info.GO)
        {
            // The player needs at least speed 3. Damage is the speed clamped to 20 and truncated,
            // so speed 8.7 deals 8.
            if (speed >= 3f)
            {
                if (ch.LifeControl != null) ch.LifeControl.setDamage((int) Mathf.Clamp(speed, 0f, 20f), true, vehicle.GO, vehicle.Owner);
                if (ch.MoveControl != null) ch.MoveControl.SetFallState(CharacterFallState.FallBack);
            }
        }
        else if (speed >= 1.5f)
        {
            // Other characters need speed 1.5. They take 5 damage per unit of speed, doubled when
            // the controller's output speed exceeds 50, and capped at 100. For example, speed 12
            // at high output gives 120, which is clamped to 100.
            float damagePerSpeed = 5f;
            if (vehicle.linkToController.GetOutput().speed > 50f) damagePerSpeed *= 2f;
            if (ch.LifeControl != null) ch.LifeControl.setDamage((int) Mathf.Clamp(speed * damagePerSpeed, 0f, 100f), true, vehicle.GO, vehicle.Owner);
            // Only a character not inside a vehicle turns to face the vehicle and falls.
            if (ch.GetCarControl != null && !ch.GetCarControl.CharInVehicle)
            {
                if (ch.TF != null) ch.TF.LookAt(vehicle.TF);
                if (ch.MoveControl != null) ch.MoveControl.SetFallState(CharacterFallState.FallBack);
            }
        }
    }
}
