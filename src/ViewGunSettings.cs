/// <summary>
/// Four bool flags for gun audio, fire, bullet and shell, all false by default.
/// </summary>
public struct ViewGunSettings
{
   public bool Audio;
   public bool Fire;
   public bool Bullet;
   public bool Shell;
}
