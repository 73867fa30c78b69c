/// <summary>
/// Inverse kinematics option for an NPC: LookAtTF is 0, Nothing is 1.
/// </summary>
public enum AI_NPC_IK_Settings
{
	LookAtTF = 0,
	Nothing = 1,
}
