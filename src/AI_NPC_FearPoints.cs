/// <summary>
/// Null is 7 and Fear_Never is 8, so neither is the default. The default is Fear_LowHP.
/// </summary>
public enum AI_NPC_FearPoints
{
	Fear_LowHP               = 0, // если хп персонажа ниже обговоренного он будет убегать
	Fear_MassivePanic        = 1, // если сообщить о массовой панике, персонажи будут убегать
	Fear_ShootsRandomPlus    = 2, // если стрелять
	Fear_StealVehicle        = 3, // когда у него забирают транспорт на котором он ехал
	Fear_OnTarget            = 4, // займет страховую позицию при случае если его брать на мушку
	Fear_TakeDamage          = 5,
	Fear_Something           = 6,
	Null                     = 7, // пустое значение
	Fear_Never               = 8, // контролер бессмертия, вечных страхов
}
