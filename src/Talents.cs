// Talent indices by the names PLScanner uses.
public static class Talents
{
	/// <summary>
	/// These follow ETalents, so renumbering that enum changes them.
	/// </summary>
	public const int TREASURE_HUNT = (int)ETalents.SCI_SCANNER_PICKUPS;

	public const int TREASURE_HUNT_R = (int)ETalents.SCI_SCANNER_RESEARCH_MAT;
}
