/// <summary>
/// Special effect kinds, audio or particle. Audio is the default value.
/// </summary>
public enum TypeSpecialEffect
{
    Audio,
    Particle
}
