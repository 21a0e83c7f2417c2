public class PLWeaponTargetingProgram : PLProgram
{
	public PLWeaponTargetingProgram(float inUsage)
		: base("wp_targeting.prg", "Weapon Targeting Support", "", inUsage, 2)
	{
	}
}
