/// <summary>
/// Human NPC sound cues from death at 0 through sayquestion at 7.
/// </summary>
public enum NPC_HumanSoundList
{
	death =0,
	fear =1,
	hurt=2,
	target =3,
	push =4,
	sayhello =5,
	sayagro =6,
	sayquestion =7,
}
