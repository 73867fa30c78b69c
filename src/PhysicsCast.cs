/// <summary>
/// The shape a physics cast sweeps.
/// </summary>
public enum PhysicsCast
{
    Ray,
    Sphere,
    Box,
    Capsule
}
