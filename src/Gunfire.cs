/// <summary>
/// A gun with a clip, fired from cover by an animation event or by an AI: each shot spends a
/// round, and an empty clip does not fire until the clip is refilled.
/// </summary>
public class Gunfire : NewGunFire
{
    public int clipSize = 30;
    public int currentAmmo = 30;

    public new void Fire(int shotIndex, bool atPlayer)
    {
        if (currentAmmo <= 0)
        {
            return;
        }
        currentAmmo--;
        base.Fire(shotIndex, atPlayer);
    }

    /// <summary>
    /// A shot asked for by another script (an AI in cover), along this gun's own aim.
    /// </summary>
    public void ShootFromOutSource(int shotIndex)
    {
        Fire(shotIndex, false);
    }
}
