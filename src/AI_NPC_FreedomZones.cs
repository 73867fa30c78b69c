/// <summary>
/// FreeSpace is 0 and is the default zone.
/// </summary>
public enum AI_NPC_FreedomZones
{
	FreeSpace = 0,		//  свободное пространство - поведение на задворках списка таргетов
	PersonalSpace = 1,	//  навязчивое пространство - поведение как будто таргет ВIР 
}
