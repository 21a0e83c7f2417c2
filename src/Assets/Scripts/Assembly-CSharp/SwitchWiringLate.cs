// Indices of PLStartupSwitchBoard's late switch statuses (switch one powers the ship, switch three the shields).
public static class SwitchWiringLate
{
	public const int COMPLETE = 0;

	public const int SHIELDS = 2;
}
