using UnityEngine;

/// <summary>
/// Drives the player's character from the on-screen stick: the stick is read relative to the
/// camera's heading, the character turns and moves that way, walking while the stick is pushed
/// up to half way and running beyond.
/// </summary>
public class ThirdPersonUserControl
{
    CharacterInfo character;
    bool active;

    public void SwitchPlayer(CharacterInfo newPlayer)
    {
        character = newPlayer;
    }

    /// <summary>
    /// false stops the character where it is and leaves it to whoever leads it next.
    /// </summary>
    public void Active(bool state)
    {
        active = state;
        if (!state && character != null && character.MoveControl != null)
        {
            InputThirdCharacter input = character.MoveControl.Input;
            input.MoveDir = Vector3.zero;
            input.RotDir = Vector3.zero;
            input.LinearMove = (int)TypeLinearMove.Idle;
        }
    }

    /// <summary>
    /// Hands the character to the on-screen controls: its AI lets go.
    /// </summary>
    public void TryInitTouches()
    {
        if (character == null)
            return;
        if (character.AI != null)
            character.AI.Active(false);
        Active(true);
    }

    /// <summary>
    /// In a vehicle the stick drives the vehicle, not the character.
    /// </summary>
    public void TryInitVehicleTouches()
    {
        Active(false);
    }

    public void AnyDUpdate(Vector2 stick, Quaternion cameraRotation)
    {
        if (!active || character == null || character.MoveControl == null)
            return;
        Vector3 forward = cameraRotation * Vector3.forward;
        Vector3 right = cameraRotation * Vector3.right;
        forward.y = right.y = 0;
        Vector3 move = forward.normalized * stick.y + right.normalized * stick.x;

        float sqr = stick.sqrMagnitude;
        InputThirdCharacter input = character.MoveControl.Input;
        input.MoveDir = move;
        input.RotDir = move;
        input.LinearMove = (int)(sqr > CommonCharacterInfo.WalkSqr ? TypeLinearMove.Run
            : sqr > CommonCharacterInfo.IdleSqr ? TypeLinearMove.Walk : TypeLinearMove.Idle);
        character.MoveControl.UpdateCharacter();
        character.MoveControl.ApplyAnimationMove();
    }
}
