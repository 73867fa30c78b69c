/*
 * Pushes an IPhysicsForceReceiver with Direction scaled by Force, applied at Position using Mode.
 */
using UnityEngine;

public sealed class PhysicsForceEffect : MyEffect {
    public float Force;
    public ForceMode Mode;

    public void SetForce(IPhysicsForceReceiver receiver) {
        // With Direction (0,0,1) and Force 10, the receiver gets (0,0,10).
        if (receiver != null && receiver.CanSetForce) {
            receiver.AddForceAtPosition(
                base.Direction * Force,
                base.Position,
                Mode
            );
        }
    }
}
