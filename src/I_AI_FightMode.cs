public interface I_AI_FightMode
{
	/// <summary>
	/// Exit takes no controller, so implementations keep anything needed from Enter.
	/// </summary>
	void Enter(NPC_AI_FightController controller);

	void Exit();
}
