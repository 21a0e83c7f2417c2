public partial class PLTurret
{
	public enum EManualTurretMetadata
	{
		/// <summary>
		/// The only member, so it has the value 0.
		/// </summary>
		GENERAL_DOTPRD
	}
}
