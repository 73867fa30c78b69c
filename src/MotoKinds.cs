/// <summary>
/// Six motorcycle kinds with explicit values, AngryAndy 0 through FlashA 5.
/// </summary>
public enum MotoKinds
{
	AngryAndy = 0,
	VeryAngryAndy = 1,
	FlashXBoosted = 2,
	DustInvader = 3,
	Jumper = 4,
	FlashA = 5,
}
