/// <summary>
/// System monitoring program with caller-set usage and priority 1.
/// </summary>
public class PLMonitorProgram : PLProgram
{
	public PLMonitorProgram(float inUsage)
		: base("sys_mon.prg", "System Monitoring Service", "", inUsage, 1)
	{
	}
}
