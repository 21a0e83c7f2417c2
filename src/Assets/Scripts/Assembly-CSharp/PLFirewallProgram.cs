/// <summary>
/// Computer program named Firewall, with caller-set usage and priority 2.
/// </summary>
public class PLFirewallProgram : PLProgram
{
	public PLFirewallProgram(float inUsage)
		: base("firewall.prg", "Firewall", "Provides a layer of network security that makes it more difficult for viruses to enter the system.", inUsage, 2)
	{
	}
}
