public partial class PLController
{
	public static class EPlayerClass
	{
		public const int Space_Cadet = 0;
	}
}
