/// <summary>
/// There are only two zones, and an unset field means DangerZone.
/// </summary>
public enum AI_NPC_FearZones
{
	DangerZone = 0,		 // зоны где он всегда считает опасной
	SafeZone = 1,		 // зона где считает безопасной
}
