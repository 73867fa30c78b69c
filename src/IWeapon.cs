/// <summary>
/// Base weapon contract: Setup with owner and GlobalWeapon, Attack, and integer readiness and
/// attack states.
/// </summary>
public interface IWeapon
{
	bool Attack();

	int IsReady { get; }

	int IsAttack { get; }

	void Setup(IOwner owner, GlobalWeapon weapon);
}
