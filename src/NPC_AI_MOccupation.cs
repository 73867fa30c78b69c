/// <summary>
/// NPC occupations from Cop at 0 to Driver at 5, with ItsEmpty at 6.
/// </summary>
public enum NPC_AI_MOccupation
{
	Cop =0,
	Townspeople=1,
	Bandit=2,
	BurgerBoy=3,
	Homeless=4,
	Driver=5,
	ItsEmpty=6,
}
