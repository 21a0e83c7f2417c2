public partial class PLPawn
{
	/// <summary>
	/// Player race numbers as int constants, from 0 to 2.
	/// </summary>
	public static class EPlayerRace
	{
		public const int HUMAN = 0;
		public const int SYLVASSI = 1;
		public const int ROBOT = 2;
	}
}
