/// <summary>
/// GetUp is 1 and Attack is 3; FallState and VehicleGetOut follow on as 4 and 5.
/// </summary>
public enum CharacterEventAnimator
{
    GetUp = 1,
    Attack = 3,
    FallState,
    VehicleGetOut
}
