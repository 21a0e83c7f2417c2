public partial class PLMainSystem
{
	/// <summary>
	/// Explicit values, so the two members are 1 and 4.
	/// </summary>
	public enum ESystemType
	{
		E_WEAPONS_SYS = 1,
		E_PILOTING_SYS = 4
	}
}
