/// <summary>
/// Life support program with caller-set usage and priority 2.
/// </summary>
public class PLLifeSupportProgram : PLProgram
{
	public PLLifeSupportProgram(float inUsage)
		: base("life_sup.prg", "Life Support Service", "", inUsage, 2)
	{
	}
}
