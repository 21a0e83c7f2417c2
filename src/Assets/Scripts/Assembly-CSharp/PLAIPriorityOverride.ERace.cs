public partial class PLAIPriorityOverride
{
	/// <summary>
	/// Integer constants with a gap in values: Human is 0, Robot is 2.
	/// </summary>
	public static class ERace
	{
		public const int Human = 0;
		public const int Robot = 2;
	}
}
