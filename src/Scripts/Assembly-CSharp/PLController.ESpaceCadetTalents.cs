public partial class PLController
{
	public enum ESpaceCadetTalents
	{
		/// <summary>
		/// Shares its number with ETalents.CAP_CREW_SPEED_BOOST, so casting between the two enums
		/// keeps the talent.
		/// </summary>
		Speed = (int)ETalents.CAP_CREW_SPEED_BOOST
	}
}
