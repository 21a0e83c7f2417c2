public partial class PLTurret
{
	public enum EAIPriorityList
	{
		/// <summary>
		/// Both values are taken from EAIPriorityListDisplayed, so they follow its numbering.
		/// </summary>
		MISSILE_1_FREE = (int)EAIPriorityListDisplayed.SHOOT_DOWN_MISSILES,
		TRUE_SCAN = (int)EAIPriorityListDisplayed.MAX
	}
}
