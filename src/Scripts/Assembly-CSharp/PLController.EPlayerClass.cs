public partial class PLController
{
	public static class EPlayerClass
	{
		/// <summary>
		/// Captain is 0 as a plain int, with no enum cast needed.
		/// </summary>
		public const int Captain = 0;
	}
}
