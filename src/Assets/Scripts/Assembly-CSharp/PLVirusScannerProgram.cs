public class PLVirusScannerProgram : PLProgram
{
	public PLVirusScannerProgram(float inUsage)
		: base("virus_scan.prg", "Virus Scanner", "", inUsage, 2)
	{
	}
}
