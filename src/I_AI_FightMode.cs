public interface I_AI_FightMode
{
	/// <summary>
	/// NPC_AI_StopMode takes no controller, so implementations keep anything needed from
	/// NPC_AI_GetController.
	/// </summary>
	void NPC_AI_GetController(NPC_AI_FightController controller);

	void NPC_AI_StopMode();
}
