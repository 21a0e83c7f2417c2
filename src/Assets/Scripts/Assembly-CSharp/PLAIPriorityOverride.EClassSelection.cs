public partial class PLAIPriorityOverride
{
	/// <summary>
	/// Plain integer constants, not an enum; E_CAPTAIN is 0.
	/// </summary>
	public static class EClassSelection
	{
		public const int E_CAPTAIN = 0;
	}
}
