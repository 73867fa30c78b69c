/// <summary>
/// Fourteen clothing kinds with explicit consecutive values, JasonD 0 through Worker 13, so each
/// keeps its integer.
/// </summary>
public enum ClothKinds
{
	JasonD = 0,
	WildTiger = 1,
	Grin = 2,
	Panda = 3,
	CountryBoy = 4,
	DangerBoy = 5,
	MisterClassic = 6,
	SportIsMyLife = 7,
	BikerStyle = 8,
	GloomyKnight = 9,
	LivingPool = 10,
	MisterBadShot = 11,
	StickyMan = 12,
	Worker = 13,
}
