public partial class PLStartupSwitchBoard
{
	/// <summary>
	/// The only member, E_SSID_SHIELDS, is fixed at status index 2.
	/// </summary>
	public enum EStatusID
	{
		E_SSID_SHIELDS = 2
	}
}
