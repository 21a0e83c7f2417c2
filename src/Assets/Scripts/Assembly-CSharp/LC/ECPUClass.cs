/// <summary>
/// Values are implicit, so E_MAX is 30, one past the last real class. Inserting a member anywhere
/// shifts every later value.
/// </summary>
public enum ECPUClass
{
	E_CPUTYPE_JUMP_PROCESSOR		= 0,			//Allows usage of jump gates
	E_CPUTYPE_SHIELD_COPROCESSOR,				//Provides boost to shield Regen
	E_CPUTYPE_CYBER_DEF,							//Improves Cyber Def effectiveness
	E_CPUTYPE_QUANTUM_CHARGER,					//Improves engine charge time
	E_CPUTYPE_HEAT_BACKUP,						//Improves startup heat
	E_CPUTYPE_WARPCHARGE_BACKUP,					//Provides boost to charge when success but fuel not enough to foot max charge
	E_CPUTYPE_THRUST_BACKUP,						//Provides boost to Ship Speed (Thrust)
	E_CPUTYPE_TURRETCHARGE_BACKUP,				//Provides Turrets boost to recharge
	E_CPUTYPE_TARGETING,							//Assists Targeting action
	/// <summary>
	/// The four QUANTUM_SYS_HEAL entries are consecutive, running 9 through 12.
	/// </summary>
	E_CPUTYPE_QUANTUM_SYS_HEAL_ENG,				//Quantum CPU Used when Hull hp = 0 the system with highest damage is restored 20% hp
	E_CPUTYPE_QUANTUM_SYS_HEAL_WPN,
	E_CPUTYPE_QUANTUM_SYS_HEAL_LIFE,
	E_CPUTYPE_QUANTUM_SYS_HEAL_SCI,
	E_RESEARCH_PIPELINE_MODULE,					//Improve infection generation
	IMPROVED_DEFENSES,						//	Better defended sector node - 15% dmg resist
	SYVASSI_CYBER_DEF,						//	Defending increases dmg resist
	E_WARP_RANGE_EXTENTION,
	E_OVERCHARGER,
	E_SECOND_WIND,
	E_SCRAP_PROCESSOR,
	/// <summary>
	/// The five teleport classes run consecutively from 20 to 24.
	/// </summary>
	E_CLASS_TELEPORT_CAP,
	E_CLASS_TELEPORT_PIL,
	E_CLASS_TELEPORT_SCI,
	E_CLASS_TELEPORT_WPN,
	E_CLASS_TELEPORT_ENG,
	BLUE_MOON,
	BEAST,
	SKUNK,
	COMBO,
	CYBERWARFARE_MODULE,	// Improves the effect of cyberwarfare in exchange of cpu.
	E_MAX
}
