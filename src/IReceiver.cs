/// <summary>
/// Groups the melee, range, collision and effect receivers behind one object.
/// </summary>
public interface IReceiver
{
    IMeleeHitReceiver MeleeHitReceiver { get; }
	IRangeHitReceiver RangeHitReceiver { get; }
	ICollisionReceiver CollisionReceiver { get; }
    IEffectReceiver EffectReceiver { get; }
}
